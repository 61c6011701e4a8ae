// Stand-in for Unity's UnityEngine.Transform: hierarchy, sibling order, local and world position/rotation/scale through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public Transform root => parentRef == null ? this : parentRef.root;
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, while Unity
		/// throws its own UnityException.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		// Enumerates a copy of the children, so a loop may move them.
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentRef)
			{
				return;
			}
			for (Transform t = parent; t != null; t = t.parentRef)
			{
				if (t == this)
				{
					Debug.LogError("SetParent: a transform cannot be its own ancestor");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			Engine.ChangeActivation(gameObjectRef, () =>
			{
				Detach();
				Attach(parent, -1);
			});
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
		}

		internal void Detach()
		{
			if (parentRef != null)
			{
				parentRef.children.Remove(this);
				parentRef = null;
			}
			else
			{
				gameObjectRef.scene?.roots.Remove(this);
			}
		}

		// Puts this transform at `index` (-1: last) under `parent` (null: a root of its scene), moving its hierarchy into the parent's scene.
		internal void Attach(Transform parent, int index)
		{
			List<Transform> list;
			if (parent != null)
			{
				parentRef = parent;
				list = parent.children;
				if (parent.gameObjectRef.scene != gameObjectRef.scene)
				{
					SetScene(this, parent.gameObjectRef.scene);
				}
			}
			else
			{
				list = gameObjectRef.scene.roots;
			}
			if (index < 0 || index > list.Count)
			{
				list.Add(this);
			}
			else
			{
				list.Insert(index, this);
			}
		}

		static void SetScene(Transform t, SceneData scene)
		{
			t.gameObjectRef.scene = scene;
			foreach (Transform child in t.children)
			{
				SetScene(child, scene);
			}
		}

		List<Transform> Siblings => parentRef != null ? parentRef.children : gameObjectRef.scene.roots;

		public int GetSiblingIndex() => Siblings.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = Siblings;
			siblings.Remove(this);
			siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// A child by name, or a path "a/b" of child names.
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Vector3 position
		{
			get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
			set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRef == null ? localRotation : parentRef.rotation * localRotation; }
			set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This multiplies the scales axis by axis and ignores the parents' rotations. Unity
		/// derives lossyScale from the world matrix, so the two differ under a rotated parent that
		/// has a non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => parentRef == null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentRef == null ? p : parentRef.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentRef == null ? point : parentRef.InverseTransformPoint(point);
			return Unscale(Quaternion.Inverse(localRotation) * (p - localPosition));
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, vector);
			return parentRef == null ? v : parentRef.TransformVector(v);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			Vector3 v = parentRef == null ? vector : parentRef.InverseTransformVector(vector);
			return Unscale(Quaternion.Inverse(localRotation) * v);
		}

		// Turns by Euler angles about the object's own axes.
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		Vector3 Unscale(Vector3 v) => new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));

		// A zero scale maps everything to its origin; dividing by it gives 0, not infinity.
		static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		internal virtual void CopyTo(Transform other)
		{
			other.localPosition = localPosition;
			other.localRotation = localRotation;
			other.localScale = localScale;
		}
	}

	/// <summary>
	/// This stub has no anchors, so rect comes from sizeDelta alone. In Unity the rect also grows
	/// with the parent's size when the anchors differ.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		// The rectangle in local space: sizeDelta around the pivot.
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		internal override void CopyTo(Transform other)
		{
			base.CopyTo(other);
			if (other is RectTransform rectTransform)
			{
				rectTransform.sizeDelta = sizeDelta;
				rectTransform.pivot = pivot;
			}
		}
	}
}
