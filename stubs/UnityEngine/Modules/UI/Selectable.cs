// Stand-in for Unity's UnityEngine.UI.Selectable: only what the game calls.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		// Whether a press would reach it: active, enabled and interactable.
		internal bool CanBePressed()
		{
			return this != null && enabled && gameObject.activeInHierarchy && interactable;
		}
	}
}
