// Starts the game for a test as the start does: the same scene builders, prefabs and frames, with its own data folder.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	private static bool serving;

	public static void Boot(string scene, int level = 1)
	{
		string folder = Path.Combine(Path.GetTempPath(), "happyday-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
		if (!serving)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(folder, "server"));
			Start.Serve();
			serving = true;
		}
		Start.Boot(scene, level);
	}
}
