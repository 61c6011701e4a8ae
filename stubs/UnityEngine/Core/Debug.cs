// Stand-in for Unity's UnityEngine.Debug: each line goes to Engine.Log (and to stderr when GAME_LOG_STDERR is set).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Write(Text(message));
		public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
		/// <summary>
		/// Warnings, errors and exceptions differ from Log here only by this text prefix, whereas
		/// Unity records a separate LogType for each.
		/// </summary>
		public static void LogWarning(object message) => Write("Warning: " + Text(message));
		public static void LogError(object message) => Write("Error: " + Text(message));
		public static void LogException(Exception exception) => Write("Exception: " + exception);

		static string Text(object message) => message == null ? "Null" : message.ToString();

		static void Write(string line)
		{
			lock (Engine.Log)
			{
				Engine.Log.Add(line);
			}
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_LOG_STDERR")))
			{
				Console.Error.WriteLine(line);
			}
		}
	}
}
