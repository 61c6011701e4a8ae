// Stand-in for Unity's UnityEngine.Application: only what the game calls. A desktop player; Quit sets Engine.QuitRequested.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// The GAME_DATA_DIR folder (./persistent when unset), made if missing.
		public static string persistentDataPath
		{
			get
			{
				string dir = Engine.DataDirectory;
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string identifier => "com.example.happyday";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		// Nothing is opened: the URL goes to the log.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}
}
