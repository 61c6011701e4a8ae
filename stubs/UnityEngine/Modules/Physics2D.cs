// Stand-in for Unity's UnityEngine.Collider2D, BoxCollider2D, RaycastHit2D and Physics2D: only what the game calls (point casts).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		// The area the collider covers in world space: the RectTransform's rect if the object has one.
		internal virtual Rect WorldRect()
		{
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform != null)
			{
				return StandInGeometry.WorldRect(rectTransform);
			}
			Vector3 p = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			return new Rect(p.x, p.y, 0f, 0f);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Rect WorldRect()
		{
			return StandInGeometry.WorldBox(transform, offset.x - size.x / 2f, offset.y - size.y / 2f, offset.x + size.x / 2f, offset.y + size.y / 2f);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;

		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics2D
	{
		// Every enabled collider on an active object whose area holds the origin, topmost first.
		// The game only casts with a zero direction (a point test); a ray along a direction is not stood in for.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			if (direction.x != 0f || direction.y != 0f)
			{
				throw new System.NotSupportedException("Physics2D stand-in: only point casts (direction zero) are supported.");
			}
			var colliders = new List<Collider2D>();
			foreach (Collider2D collider in Object.FindObjectsOfType(typeof(Collider2D)))
			{
				if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy && StandInGeometry.Holds(collider.WorldRect(), origin))
				{
					colliders.Add(collider);
				}
			}
			StandInGeometry.SortTopmostFirst(colliders);
			var hits = new RaycastHit2D[colliders.Count];
			for (int i = 0; i < hits.Length; i++)
			{
				hits[i] = new RaycastHit2D { collider = colliders[i], point = origin };
			}
			return hits;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}
	}
}
