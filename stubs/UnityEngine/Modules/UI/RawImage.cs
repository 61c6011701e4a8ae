// Stand-in for Unity's UnityEngine.UI.RawImage: only what the game calls.
namespace UnityEngine.UI
{
	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	}
}
