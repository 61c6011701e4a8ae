// Stand-in for Unity's UnityEngine.Time: simulated time, advanced by Engine.RunFrame.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
