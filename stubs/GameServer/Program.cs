// The game-server stand-in as its own program: `GameServer [port]` (default 18080) listens on 127.0.0.1 until Ctrl+C.
// Point the game at it with http_proxy=http://127.0.0.1:<port>.
using System;
using System.Threading;

internal static class Program
{
	public static void Main(string[] args)
	{
		int port = GameServerHost.Start(args.Length > 0 ? int.Parse(args[0]) : 18080);
		Console.WriteLine("GameServer stand-in listening on 127.0.0.1:" + port);

		ManualResetEventSlim stopped = new ManualResetEventSlim();
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			stopped.Set();
		};
		stopped.Wait();
		GameServerHost.Stop();
	}
}
