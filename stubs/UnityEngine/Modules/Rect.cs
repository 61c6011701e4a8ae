// Stand-in for Unity's UnityEngine.Rect: only what the game calls.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size
		{
			get { return new Vector2(width, height); }
			set { width = value.x; height = value.y; }
		}

		public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
		public Vector2 min => new Vector2(xMin, yMin);
		public Vector2 max => new Vector2(xMax, yMax);
		/// <summary>
		/// For a negative width this takes the smaller edge. Unity's xMin and xMax stay x and x +
		/// width.
		/// </summary>
		public float xMin => Mathf.Min(x, x + width);
		public float xMax => Mathf.Max(x, x + width);
		public float yMin => Mathf.Min(y, y + height);
		public float yMax => Mathf.Max(y, y + height);

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return Contains(new Vector2(point.x, point.y));
		}
	}
}
