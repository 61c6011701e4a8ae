// Stand-in for Unity's enums RuntimePlatform, DeviceOrientation, SystemLanguage, NetworkReachability and KeyCode, and the
// LayerMask struct: the values the game names (and the stand-in's own platform and orientation).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		LandscapeLeft = 3,
		LandscapeRight = 4,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
	}

	public enum KeyCode
	{
		R = 114,
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}
}
