// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in PlayerPrefs.json in the GAME_DATA_DIR folder, read on first use and
// written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath => Path.Combine(Engine.DataDirectory, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (store == null)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		/// <summary>
		/// Runs on every change, while Unity writes to disk only on Save or when the application
		/// quits.
		/// </summary>
		static void Write()
		{
			Directory.CreateDirectory(Engine.DataDirectory);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		/// <summary>
		/// Not in Unity: forgets the cached copy, so the next read reloads the file.
		/// </summary>
		internal static void ClearCache()
		{
			store = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Data.strings.Remove(key);
			Data.ints[key] = value;
			Write();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Data.ints.Remove(key);
			Data.strings[key] = value;
			Write();
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Data.ints.Clear();
			Data.strings.Clear();
			Write();
		}
	}
}
