// Stand-in for Unity's UnityEngine.Component: the GameObject it sits on and shortcuts to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject => gameObjectRef;
		public Transform transform => gameObjectRef.transformComponent;

		public override string name
		{
			get { return gameObjectRef.name; }
			set { gameObjectRef.name = value; }
		}

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		public bool CompareTag(string tag) => gameObjectRef.CompareTag(tag);

		public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
		public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
		public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();

		// Calls the method of that name on every MonoBehaviour of the GameObject; an error if none has it.
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component component in gameObjectRef.components.ToArray())
			{
				// Only destroyed components are skipped, so an inactive GameObject still gets the
				// call here, unlike Unity, which sends no messages to inactive objects.
				if (component is MonoBehaviour behaviour && !behaviour.destroyed)
				{
					received |= Life.TryCallByName(behaviour, methodName, null, out _);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
