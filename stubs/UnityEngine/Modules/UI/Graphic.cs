// Stand-in for Unity's UnityEngine.UI.Graphic: only what the game calls. Nothing is drawn; EventSystem raycasts use its RectTransform's rect.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;

		// Whether a raycast at this screen (= world) point hits this graphic.
		internal bool Holds(Vector2 position)
		{
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform == null)
			{
				return false;
			}
			return StandInGeometry.Holds(StandInGeometry.WorldRect(rectTransform), position);
		}
	}
}
