// Stand-in for Unity's UnityEngine.Resources: a TextAsset is the file at that path (any extension) under the "Resources" folder
// beside the binaries; a GameObject (or a component on it) is the prefab registered with Engine.RegisterPrefab; a ScriptableObject
// is read from a JSON file at that path; art (Sprite, Texture2D, AudioClip, Material...) is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// Everything of that type in the folder at `path` (and below).
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Engine.NormalizePath(path);
			List<T> found = new List<T>();
			if (typeof(T).IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(typeof(T)))
			{
				foreach (string prefabPath in new List<string>(Engine.PrefabPaths))
				{
					if (folder.Length == 0 || prefabPath.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
					{
						if (Load(prefabPath, typeof(T)) is T asset)
						{
							found.Add(asset);
						}
					}
				}
				return found.ToArray();
			}
			string directory = Path.Combine(Root, folder);
			if (Directory.Exists(directory))
			{
				List<string> files = new List<string>(Directory.GetFiles(directory, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					if (Path.GetExtension(file) == ".meta")
					{
						continue;
					}
					string relative = Path.GetRelativePath(Root, file);
					relative = Path.Combine(Path.GetDirectoryName(relative) ?? "", Path.GetFileNameWithoutExtension(relative));
					if (Load(relative, typeof(T)) is T asset)
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		internal static void ClearCache()
		{
			assets.Clear();
		}

		static Object Load(string path, Type type)
		{
			path = Engine.NormalizePath(path);
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject prefab = Engine.GetPrefab(path);
				if (prefab != null || type == typeof(GameObject))
				{
					return prefab;
				}
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return Engine.GetPrefab(path)?.GetComponent(type);
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
			}
			if (assets.TryGetValue((type, path), out Object cached))
			{
				return cached;
			}
			Object loaded;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string file = FindFile(path);
				if (file == null)
				{
					return null;
				}
				ScriptableObject data = (ScriptableObject)JsonUtility.FromJson(new TextAsset(name, File.ReadAllBytes(file)).text, type);
				data.name = name;
				data.Created();
				loaded = data;
			}
			else
			{
				loaded = (Object)Activator.CreateInstance(type, true);
				loaded.name = name;
			}
			assets[(type, path)] = loaded;
			return loaded;
		}

		// The file at `path` under the Resources folder, with any extension.
		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path);
			string directory = Path.GetDirectoryName(full);
			if (directory == null || !Directory.Exists(directory))
			{
				return null;
			}
			string fileName = Path.GetFileName(full);
			string[] files = Directory.GetFiles(directory);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetExtension(file) == ".meta")
				{
					continue;
				}
				if (string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(file), fileName, StringComparison.OrdinalIgnoreCase))
				{
					return file;
				}
			}
			return null;
		}
	}
}
