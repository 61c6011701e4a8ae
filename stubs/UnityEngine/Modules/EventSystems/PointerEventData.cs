// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: only what the game calls.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}
}
