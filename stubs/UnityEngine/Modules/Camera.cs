// Stand-in for Unity's UnityEngine.Camera: only what the game calls. Screen and world map one to one; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		// Half the screen height: one world unit a pixel, as ScreenToWorldPoint maps.
		public float orthographicSize;

		public Camera()
		{
			orthographicSize = Screen.height / 2f;
		}

		// The camera tagged "MainCamera" in the loaded scene, else the first camera found, else one made on demand.
		public static Camera main
		{
			get
			{
				GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
				if (tagged != null)
				{
					Camera camera = tagged.GetComponent<Camera>();
					if (camera != null)
					{
						return camera;
					}
				}
				Camera found = Object.FindObjectOfType<Camera>();
				if (found != null)
				{
					return found;
				}
				GameObject made = new GameObject("Main Camera");
				made.tag = "MainCamera";
				return made.AddComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}

		public void Render()
		{
		}
	}
}
