// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy through its Transform, tag, layer and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeFlag = true;
		internal SceneData scene;
		// Set while a scene or prefab builder (or an Instantiate) holds back the object's life; null once it lives.
		internal Engine.Hold hold;
		// A prefab's object: never awakes, never updates, is never found.
		internal bool asset;
		// A blank stand-in for a reference that the editor would have set.
		internal bool placeholder;

		/// <summary>
		/// Any string can be set here, while Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool rectTransform)
		{
			this.name = name;
			transformComponent = rectTransform ? new RectTransform() : new Transform();
			transformComponent.gameObjectRef = this;
			components.Add(transformComponent);
			Engine.OnCreated(this);
		}

		public Transform transform => transformComponent;
		public GameObject gameObject => this;
		public bool activeSelf => activeFlag;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parent)
				{
					if (!t.gameObjectRef.activeFlag)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeFlag)
			{
				return;
			}
			Engine.ChangeActivation(this, () => activeFlag = value);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
			{
				return transformComponent;
			}
			if (type == typeof(RectTransform))
			{
				return Engine.EnsureRectTransform(this);
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (require.requiredType != null && GetComponent(require.requiredType) == null)
				{
					AddComponent(require.requiredType);
				}
			}
			Component component = AddComponentRaw(type);
			Engine.OnComponentAdded(component);
			return component;
		}

		internal Component AddComponentRaw(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObjectRef = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(transformComponent, includeInactive, found);
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformComponent; t != null; t = t.parent)
			{
				if (t.gameObjectRef.activeInHierarchy)
				{
					List<T> found = new List<T>();
					Collect(t.gameObjectRef, found);
					if (found.Count > 0)
					{
						return found[0];
					}
				}
			}
			return default;
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObjectRef.activeInHierarchy)
			{
				return;
			}
			Collect(t.gameObjectRef, found);
			foreach (Transform child in t.children.ToArray())
			{
				CollectInChildren(child, includeInactive, found);
			}
		}

		static void Collect<T>(GameObject gameObject, List<T> found)
		{
			foreach (Component component in gameObject.components)
			{
				if (component is T match && !component.destroyed)
				{
					found.Add(match);
				}
			}
		}

		// The active object with that name (a path "a/b" starts at a root).
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			foreach (GameObject gameObject in Engine.FindObjects(typeof(GameObject)))
			{
				if (slash < 0 && gameObject.name == name)
				{
					return gameObject;
				}
				// A name starting with '/' matches neither branch and finds nothing here, while
				// Unity reads it as a path from a root object.
				if (slash > 0 && gameObject.transform.parent == null && gameObject.name == name.Substring(0, slash))
				{
					Transform found = gameObject.transform.Find(name.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject gameObject in Engine.FindObjects(typeof(GameObject)))
			{
				// A tag that is not defined gives null in this stub, unlike Unity, which throws.
				if (gameObject.tag == tag)
				{
					return gameObject;
				}
			}
			return null;
		}
	}
}
