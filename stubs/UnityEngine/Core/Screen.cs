// Stand-in for Unity's UnityEngine.Screen and SystemInfo: a fixed 1080x1920 portrait screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class SystemInfo
	{
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}
}
