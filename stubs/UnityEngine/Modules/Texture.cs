// Stand-in for Unity's UnityEngine.Texture, Texture2D, TextureFormat and RenderTexture: only what the game calls (no pixels: nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Copies from RenderTexture.active; the stand-in draws nothing, so there is nothing to copy.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}
}
