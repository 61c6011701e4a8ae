// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult: only what the game calls.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
