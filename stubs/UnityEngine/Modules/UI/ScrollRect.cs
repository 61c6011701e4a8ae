// Stand-in for Unity's UnityEngine.UI.ScrollRect: only what the game calls. The normalized positions are plain stored values (no content is moved).
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;

		float horizontalPosition;
		float verticalPosition;

		public float horizontalNormalizedPosition
		{
			get { return horizontalPosition; }
			set { horizontalPosition = Mathf.Clamp01(value); }
		}

		public float verticalNormalizedPosition
		{
			get { return verticalPosition; }
			set { verticalPosition = Mathf.Clamp01(value); }
		}
	}
}
