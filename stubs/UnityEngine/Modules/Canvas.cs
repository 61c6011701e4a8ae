// Stand-in for Unity's UnityEngine.Canvas: only what the game calls. The canvas covers the whole screen.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
		public float planeDistance = 100f;

		public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
	}
}
