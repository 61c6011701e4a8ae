// The start: the engine's part. Reads a player's actions from standard input, one a line, and after each
// prints what the screen would show.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = HDRoomRoot.SCENE;
		int level = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene") scene = args[i + 1];
			else if (args[i] == "--level") level = int.Parse(args[i + 1]);
		}

		Start.Serve();
		Start.Boot(scene, level);
		Console.WriteLine(Start.Describe());

		string line;
		while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			Console.WriteLine("> " + line);
			Console.WriteLine(Start.Do(line));
		}
		GameServerHost.Stop();
		return 0;
	}
}
