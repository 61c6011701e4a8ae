// Stand-in for Unity's UnityEngine.Mathf: only what the game calls.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => System.Math.Abs(f);
		public static int Abs(int value) => System.Math.Abs(value);
		public static float Atan(float f) => (float)System.Math.Atan(f);
		public static float Sin(float f) => (float)System.Math.Sin(f);
		public static float Cos(float f) => (float)System.Math.Cos(f);
		public static float Sqrt(float f) => (float)System.Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
		public static float Round(float f) => (float)System.Math.Round(f, System.MidpointRounding.ToEven);
		public static int CeilToInt(float f) => (int)System.Math.Ceiling(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;

		public static float Clamp01(float value)
		{
			if (value < 0f) return 0f;
			if (value > 1f) return 1f;
			return value;
		}

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}
}
