// Starts the game for a test as the start does: the same scene builders, prefabs and frames, with its own data folder.
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>
	/// Kept across tests, which the assembly runs one at a time, so the server is started only once
	/// per run.
	/// </summary>
	private static bool serving;

	public static void Boot(string scene, int level = 1)
	{
		// A new folder on each boot, so a test never starts with another test's saves.
		string folder = Path.Combine(Path.GetTempPath(), "happyday-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
		// the room's save path is kept in a static once found (the data folder never changes in a run of the game)
		typeof(HDRoomRoot).GetField("playerStuffSavePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The server data folder is taken from the first boot only, so server state is shared by
		// every later test and boot in the run.
		if (!serving)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(folder, "server"));
			Start.Serve();
			serving = true;
		}
		Start.Boot(scene, level);
	}

	// Starts in the room as a player past the room's tutorial (its step saved so), where the top bar's play button shows.
	public static void BootPastTheRoomTutorial()
	{
		Boot(HDRoomRoot.SCENE);
		// The saved step must be past PLAY_LEVEL, and the room is booted again so that it reads
		// the step back.
		UnityEngine.PlayerPrefs.SetInt("TutorialRoomStep", (int)HDTutorialRoom.Step.PLAY_LEVEL + 1);
		Start.Boot(HDRoomRoot.SCENE, 1);
	}
}
