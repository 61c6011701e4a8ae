// Stand-in for Unity's UnityEngine.Sprite: only what the game calls. A blank placeholder has an empty rect and no texture.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect;
		public Texture2D texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}
}
