// Stand-in for Unity's UnityEngine.Object: names, null once destroyed, Destroy at the end of the frame, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		string objectName = "";
		internal int instanceId = ++lastInstanceId;
		internal bool destroyed;

		/// <summary>
		/// A destroyed object's name can still be read here, unlike in Unity, which throws a
		/// MissingReferenceException.
		/// </summary>
		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// Destroyed objects (and null) test false and equal null, as in Unity.
		public static implicit operator bool(Object obj) => !IsNull(obj);

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		// A field-by-field copy under a new identity (Instantiate of an object that is not a GameObject or component).
		internal Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++lastInstanceId;
			return copy;
		}

		internal static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

		public override bool Equals(object other) => other is Object obj ? this == obj : other == null && destroyed;
		public override int GetHashCode() => instanceId;
		public override string ToString() => $"{name} ({GetType().FullName})";

		// Takes effect at the end of the frame (or after `t` seconds of game time).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				Engine.QueueDestroy(obj, t);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null);
		}

		// The clone keeps the original's local position, rotation and scale under `parent`.
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Searches the active objects of the loaded scenes (not prefabs).
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object found in Engine.FindObjects(type))
			{
				return found;
			}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.FindObjects(type)).ToArray();
		}
	}
}
