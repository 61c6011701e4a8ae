// Stand-in only (not a Unity type): the engine's part that the start and the tests drive: the frame loop, scenes, prefabs and the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// Objects created while a builder (or an Instantiate) runs: their life starts when it is released.
		internal sealed class Hold
		{
			internal SceneData scene;
			internal bool asset;
			internal readonly List<GameObject> objects = new List<GameObject>();
			internal readonly List<Component> components = new List<Component>();
		}

		sealed class Timed
		{
			internal MonoBehaviour behaviour;
			internal string methodName;
			internal Object target;
			internal double time;
		}

		// Raised once a frame with deltaTime, after Update, coroutines and LateUpdate, before end-of-frame coroutines and destroys.
		public static event Action<float> Tick;

		// Every Debug.Log*/LogWarning/LogError/LogException line, in order.
		public static readonly List<string> Log = new List<string>();

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> living = new List<MonoBehaviour>();
		static readonly List<Hold> holds = new List<Hold>();
		static readonly List<Timed> invokes = new List<Timed>();
		static readonly List<Timed> destroys = new List<Timed>();
		static readonly List<Action> sceneOperations = new List<Action>();

		internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
		internal static SceneData activeScene;
		static SceneData assetScene = new SceneData("");

		internal static int frame;
		internal static double time;
		internal static bool inFrame;
		internal static bool inEndOfFrame;

		internal static string DataDirectory
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				}
				return Path.GetFullPath(dir);
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			sceneBuilders[name] = build;
		}

		// The builder runs on the first Resources.Load of that path; its objects stay a prefab (never awake, never found).
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[NormalizePath(path)] = build;
		}

		internal static string NormalizePath(string path) => path.Replace('\\', '/').Trim('/');

		internal static GameObject GetPrefab(string path)
		{
			path = NormalizePath(path);
			if (prefabs.TryGetValue(path, out GameObject prefab))
			{
				return prefab;
			}
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build))
			{
				return null;
			}
			Hold hold = new Hold { scene = assetScene, asset = true };
			holds.Add(hold);
			try
			{
				prefab = build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				holds.Remove(hold);
			}
			prefabs[path] = prefab;
			return prefab;
		}

		internal static IEnumerable<string> PrefabPaths => prefabBuilders.Keys;

		// Runs one frame of `deltaTime` seconds of simulated time.
		public static void RunFrame(float deltaTime)
		{
			frame++;
			// Unity caps Time.deltaTime at Time.maximumDeltaTime, but here whatever deltaTime is
			// passed is added to the time and handed on unchanged. A five-second frame, for
			// example, moves timers, WaitForSeconds and Invoke by five seconds at once.
			time += deltaTime;
			Time.time = (float)time;
			Time.deltaTime = deltaTime;
			inFrame = true;
			Input.BeginFrame();
			try
			{
				Action[] operations = sceneOperations.ToArray();
				sceneOperations.Clear();
				foreach (Action operation in operations)
				{
					operation();
				}

				foreach (MonoBehaviour behaviour in living.ToArray())
				{
					if (!behaviour.started && Runs(behaviour))
					{
						behaviour.started = true;
						Life.Start(behaviour);
					}
				}
				// one fixed step a frame
				foreach (MonoBehaviour behaviour in living.ToArray())
				{
					if (behaviour.started && Runs(behaviour))
					{
						Life.Call(behaviour, "FixedUpdate");
					}
				}
				foreach (MonoBehaviour behaviour in living.ToArray())
				{
					if (behaviour.started && Runs(behaviour))
					{
						Life.Call(behaviour, "Update");
					}
				}
				Coroutines.ResumeFrame();
				RunInvokes();
				foreach (MonoBehaviour behaviour in living.ToArray())
				{
					if (behaviour.started && Runs(behaviour))
					{
						Life.Call(behaviour, "LateUpdate");
					}
				}
				foreach (Action<float> tick in Tick?.GetInvocationList() ?? Array.Empty<Delegate>())
				{
					try
					{
						tick(deltaTime);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				inEndOfFrame = true;
				Coroutines.ResumeEndOfFrame();
				RunDestroys();
			}
			finally
			{
				inEndOfFrame = false;
				inFrame = false;
				Input.EndFrame();
			}
		}

		static bool Runs(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabledFlag && behaviour.gameObjectRef.activeInHierarchy;
		}

		// Unloads everything and forgets registrations, time, input, the random sequence and the PlayerPrefs cache (for tests).
		public static void Reset()
		{
			foreach (SceneData scene in loadedScenes.ToArray())
			{
				UnloadNow(scene, false);
			}
			foreach (GameObject gameObject in gameObjects.ToArray())
			{
				if (!gameObject.destroyed)
				{
					DestroyGameObject(gameObject);
				}
			}
			gameObjects.Clear();
			living.Clear();
			holds.Clear();
			invokes.Clear();
			destroys.Clear();
			sceneOperations.Clear();
			Coroutines.Clear();
			sceneBuilders.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			Resources.ClearCache();
			loadedScenes.Clear();
			activeScene = null;
			assetScene = new SceneData("");
			SceneManager.ClearEvents();
			frame = 0;
			time = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			PlayerPrefs.ClearCache();
			Random.Reset();
			Input.Clear();
			QuitRequested = false;
			Log.Clear();
		}

		// ---- objects and their life ----

		internal static void OnCreated(GameObject gameObject)
		{
			Hold hold = holds.Count > 0 ? holds[holds.Count - 1] : null;
			if (hold == null)
			{
				gameObject.scene = SceneForNewObjects();
			}
			else
			{
				gameObject.scene = hold.scene;
				if (hold.asset)
				{
					gameObject.asset = true;
				}
				else
				{
					gameObject.hold = hold;
					hold.objects.Add(gameObject);
				}
			}
			gameObject.scene.roots.Add(gameObject.transformComponent);
			gameObjects.Add(gameObject);
		}

		static SceneData SceneForNewObjects()
		{
			if (activeScene == null)
			{
				activeScene = new SceneData("Untitled") { loaded = true };
				loadedScenes.Add(activeScene);
			}
			return activeScene;
		}

		internal static void OnComponentAdded(Component component)
		{
			GameObject gameObject = component.gameObjectRef;
			if (gameObject.asset)
			{
				return;
			}
			if (gameObject.hold != null)
			{
				gameObject.hold.components.Add(component);
				return;
			}
			if (component is MonoBehaviour behaviour && gameObject.activeInHierarchy)
			{
				Life.Awaken(behaviour);
			}
		}

		internal static Hold BeginHold(SceneData scene)
		{
			if (holds.Count > 0)
			{
				return null;
			}
			Hold hold = new Hold { scene = scene ?? SceneForNewObjects() };
			holds.Add(hold);
			return hold;
		}

		// Ends a hold: its objects live, and their active components awake in creation order.
		internal static void Release(Hold hold)
		{
			holds.Remove(hold);
			foreach (GameObject gameObject in hold.objects)
			{
				gameObject.hold = null;
			}
			foreach (Component component in hold.components)
			{
				if (component is MonoBehaviour behaviour && !behaviour.destroyed && !behaviour.gameObjectRef.destroyed
					&& !behaviour.gameObjectRef.asset && behaviour.gameObjectRef.activeInHierarchy)
				{
					Life.Awaken(behaviour);
				}
			}
		}

		// Runs a change of active state or parent, then disables what went inactive and awakes/enables what went active.
		internal static void ChangeActivation(GameObject root, Action change)
		{
			if (root.asset || root.hold != null)
			{
				change();
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			Collect(root.transformComponent, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
			{
				before[i] = tree[i].activeInHierarchy;
			}
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				if (before[i] && !tree[i].activeInHierarchy && !tree[i].destroyed)
				{
					foreach (Component component in tree[i].components.ToArray())
					{
						if (component is MonoBehaviour behaviour)
						{
							Life.Disable(behaviour);
							Coroutines.StopAll(behaviour);
						}
					}
				}
			}
			for (int i = 0; i < tree.Count; i++)
			{
				if (!before[i] && tree[i].activeInHierarchy && !tree[i].destroyed)
				{
					foreach (Component component in tree[i].components.ToArray())
					{
						if (component is MonoBehaviour behaviour && !behaviour.destroyed && tree[i].activeInHierarchy)
						{
							if (!behaviour.awoken)
							{
								Life.Awaken(behaviour);
							}
							else
							{
								Life.Enable(behaviour);
							}
						}
					}
				}
			}
		}

		static void Collect(Transform transform, List<GameObject> tree)
		{
			tree.Add(transform.gameObjectRef);
			foreach (Transform child in transform.children)
			{
				Collect(child, tree);
			}
		}

		// AddComponent<RectTransform>: the Transform is replaced, keeping its place, values and children.
		internal static RectTransform EnsureRectTransform(GameObject gameObject)
		{
			if (gameObject.transformComponent is RectTransform existing)
			{
				return existing;
			}
			Transform old = gameObject.transformComponent;
			RectTransform rectTransform = new RectTransform();
			rectTransform.gameObjectRef = gameObject;
			old.CopyTo(rectTransform);
			rectTransform.parentRef = old.parentRef;
			List<Transform> siblings = old.parentRef != null ? old.parentRef.children : gameObject.scene.roots;
			int index = siblings.IndexOf(old);
			if (index >= 0)
			{
				siblings[index] = rectTransform;
			}
			foreach (Transform child in old.children)
			{
				child.parentRef = rectTransform;
				rectTransform.children.Add(child);
			}
			old.children.Clear();
			old.destroyed = true;
			gameObject.components[gameObject.components.IndexOf(old)] = rectTransform;
			gameObject.transformComponent = rectTransform;
			return rectTransform;
		}

		// The active objects (GameObjects or components) of that type in the loaded scenes, in creation order.
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
			{
				if (gameObject.destroyed || gameObject.asset || !gameObject.scene.loaded || !gameObject.activeInHierarchy)
				{
					continue;
				}
				// Unity's FindObjectsOfType(typeof(Object)) lists components as well. Here a
				// GameObject that matches the type (as it does for Object) is returned, and the
				// continue skips all of its components.
				if (type.IsInstanceOfType(gameObject))
				{
					yield return gameObject;
					continue;
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					if (!component.destroyed && type.IsInstanceOfType(component))
					{
						yield return component;
					}
				}
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroys.Add(new Timed { target = obj, time = time + delay });
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Timed> due = destroys.FindAll(d => d.time <= time + 1e-6);
				if (due.Count == 0)
				{
					return;
				}
				destroys.RemoveAll(d => due.Contains(d));
				foreach (Timed d in due)
				{
					DestroyNow(d.target);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			switch (obj)
			{
				case GameObject gameObject:
					DestroyGameObject(gameObject);
					break;
				case Transform:
					Debug.LogError("Destroying the Transform component of a GameObject is not permitted. Destroy the GameObject instead.");
					break;
				case Component component:
					Retire(component, true);
					component.gameObjectRef.components.Remove(component);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		// A GameObject with its children and components: OnDisable for all, then OnDestroy for all, then gone.
		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root.transformComponent, tree);
			foreach (GameObject gameObject in tree)
			{
				foreach (Component component in gameObject.components.ToArray())
				{
					if (component is MonoBehaviour behaviour)
					{
						Life.Disable(behaviour);
						Coroutines.StopAll(behaviour);
					}
				}
			}
			foreach (GameObject gameObject in tree)
			{
				foreach (Component component in gameObject.components.ToArray())
				{
					Retire(component, false);
				}
			}
			root.transformComponent.Detach();
			foreach (GameObject gameObject in tree)
			{
				gameObject.destroyed = true;
				gameObjects.Remove(gameObject);
			}
		}

		static void Retire(Component component, bool disable)
		{
			if (component is MonoBehaviour behaviour)
			{
				if (disable)
				{
					Life.Disable(behaviour);
				}
				Coroutines.StopAll(behaviour);
				if (behaviour.awoken)
				{
					Life.Call(behaviour, "OnDestroy");
				}
				CancelInvokes(behaviour);
				living.Remove(behaviour);
			}
			component.destroyed = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour behaviour, string methodName, float delay)
		{
			invokes.Add(new Timed { behaviour = behaviour, methodName = methodName, time = time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour behaviour)
		{
			invokes.RemoveAll(i => i.behaviour == (object)behaviour);
		}

		static void RunInvokes()
		{
			List<Timed> due = invokes.FindAll(i => i.time <= time + 1e-6);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (Timed invoke in due)
			{
				if (!invokes.Remove(invoke) || invoke.behaviour.destroyed)
				{
					continue;
				}
				if (!Life.TryCallByName(invoke.behaviour, invoke.methodName, null, out _))
				{
					Debug.LogError("Trying to Invoke method: " + invoke.behaviour.GetType().Name + "." + invoke.methodName + " couldn't be called.");
				}
			}
		}

		// ---- scenes ----

		internal static void QueueSceneOperation(Action operation)
		{
			sceneOperations.Add(operation);
		}

		internal static bool LoadSceneNow(string name, LoadSceneMode mode)
		{
			if (!sceneBuilders.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
				return false;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData loaded in loadedScenes.ToArray())
				{
					UnloadNow(loaded, true);
				}
			}
			SceneData scene = new SceneData(name) { loaded = true };
			loadedScenes.Add(scene);
			if (mode == LoadSceneMode.Single || activeScene == null)
			{
				activeScene = scene;
			}
			Hold hold = new Hold { scene = scene };
			holds.Add(hold);
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			Release(hold);
			SceneManager.RaiseLoaded(new Scene(scene), mode);
			return true;
		}

		internal static void UnloadNow(SceneData scene, bool raise)
		{
			if (!scene.loaded)
			{
				return;
			}
			foreach (Transform root in scene.roots.ToArray())
			{
				if (!root.gameObjectRef.destroyed)
				{
					DestroyGameObject(root.gameObjectRef);
				}
			}
			scene.loaded = false;
			loadedScenes.Remove(scene);
			if (activeScene == scene)
			{
				activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : null;
			}
			if (raise)
			{
				SceneManager.RaiseUnloaded(new Scene(scene));
			}
		}
	}
}
