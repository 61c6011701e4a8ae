// Stand-in helper (not a Unity type): world rects and hierarchy order shared by the raycasts of Physics2D and EventSystem.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class StandInGeometry
	{
		// The world-space box around a RectTransform's rect, through its parents' position, rotation and scale.
		public static Rect WorldRect(RectTransform rectTransform)
		{
			Rect local = rectTransform.rect;
			return WorldBox(rectTransform, local.xMin, local.yMin, local.xMax, local.yMax);
		}

		public static Rect WorldBox(Transform transform, float xMin, float yMin, float xMax, float yMax)
		{
			Vector3 a = transform.TransformPoint(new Vector3(xMin, yMin, 0f));
			Vector3 b = transform.TransformPoint(new Vector3(xMax, yMin, 0f));
			Vector3 c = transform.TransformPoint(new Vector3(xMin, yMax, 0f));
			Vector3 d = transform.TransformPoint(new Vector3(xMax, yMax, 0f));
			float minX = System.Math.Min(System.Math.Min(a.x, b.x), System.Math.Min(c.x, d.x));
			float maxX = System.Math.Max(System.Math.Max(a.x, b.x), System.Math.Max(c.x, d.x));
			float minY = System.Math.Min(System.Math.Min(a.y, b.y), System.Math.Min(c.y, d.y));
			float maxY = System.Math.Max(System.Math.Max(a.y, b.y), System.Math.Max(c.y, d.y));
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		// A closed test: a zero-size rect still holds its own corner.
		public static bool Holds(Rect rect, Vector2 point)
		{
			return point.x >= rect.xMin && point.x <= rect.xMax && point.y >= rect.yMin && point.y <= rect.yMax;
		}

		// Sorts topmost first: the later in hierarchy order (roots in order, then children by sibling index) is drawn on top.
		public static void SortTopmostFirst<T>(List<T> items) where T : Component
		{
			var paths = new Dictionary<T, List<int>>();
			foreach (T item in items)
			{
				paths[item] = SiblingPath(item.transform);
			}
			items.Sort((x, y) => ComparePaths(paths[y], paths[x]));
		}

		static List<int> SiblingPath(Transform transform)
		{
			var path = new List<int>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				path.Insert(0, t.GetSiblingIndex());
			}
			return path;
		}

		static int ComparePaths(List<int> x, List<int> y)
		{
			int n = System.Math.Min(x.Count, y.Count);
			for (int i = 0; i < n; i++)
			{
				if (x[i] != y[i])
				{
					return x[i].CompareTo(y[i]);
				}
			}
			return x.Count.CompareTo(y.Count);
		}
	}
}
