// Stand-in for Unity's UnityEngine.Light: only what the game calls (enabled, through Behaviour).
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
