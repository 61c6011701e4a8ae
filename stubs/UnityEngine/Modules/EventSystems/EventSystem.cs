// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: only what the game calls (current, RaycastAll over the UI graphics).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// The event system in the loaded scene, else one made on demand.
		public static EventSystem current
		{
			get
			{
				EventSystem found = Object.FindObjectOfType<EventSystem>();
				if (found != null)
				{
					return found;
				}
				return new GameObject("EventSystem").AddComponent<EventSystem>();
			}
		}

		// Every enabled raycast-target Graphic on an active object whose rect holds the pointer position, topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var graphics = new List<Graphic>();
			foreach (Graphic graphic in Object.FindObjectsOfType(typeof(Graphic)))
			{
				if (graphic != null && graphic.enabled && graphic.raycastTarget && graphic.gameObject.activeInHierarchy && graphic.Holds(eventData.position))
				{
					graphics.Add(graphic);
				}
			}
			StandInGeometry.SortTopmostFirst(graphics);
			for (int i = 0; i < graphics.Count; i++)
			{
				raycastResults.Add(new RaycastResult { gameObject = graphics[i].gameObject });
			}
		}
	}
}
