// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are made by the builders that the
// start registers with Engine.RegisterScene; a Single load unloads (destroys) the loaded scenes first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Stand-in only: a scene's state behind the Scene handle.
	internal sealed class SceneData
	{
		internal readonly string name;
		internal bool loaded;
		internal readonly List<Transform> roots = new List<Transform>();

		internal SceneData(string name)
		{
			this.name = name;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public bool IsValid() => data != null;
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
		{
			try
			{
				sceneLoaded?.Invoke(scene, mode);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void RaiseUnloaded(Scene scene)
		{
			try
			{
				sceneUnloaded?.Invoke(scene);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void ClearEvents()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
		}

		// Loads at once (the start calls it between frames).
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Engine.LoadSceneNow(sceneName, mode);
		}

		// Loads at the start of the next frame.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.QueueSceneOperation(() =>
			{
				Engine.LoadSceneNow(sceneName, mode);
				operation.isDone = true;
			});
			return operation;
		}

		// Unloads at the start of the next frame (also the last loaded scene, which Unity would refuse).
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.QueueSceneOperation(() =>
			{
				if (scene.data != null)
				{
					Engine.UnloadNow(scene.data, true);
				}
				operation.isDone = true;
			});
			return operation;
		}

		public static Scene GetActiveScene() => new Scene(Engine.activeScene);

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			Engine.activeScene = scene.data;
			return true;
		}
	}
}
