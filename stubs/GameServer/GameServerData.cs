// Part of the game-server stand-in: what the game posted, kept in files of the data folder (scores.json, selfdata.json,
// deleted-commands.json, stats.jsonl) and answered in the formats DatabaseManager parses. Level scores start from
// seed-scores.json and server commands come from commands.json, both beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

internal class GameServerData
{
	// The order in which LoadSelfData answers the fields that SaveSelfData posted.
	private static readonly string[] selfDataFields =
	{
		"UID", "GEMS", "COINS", "PRE_EXTRA_MOVE", "PRE_STRIPE_BOMB", "PRE_SUPER_COLOR", "BOOSTER_HUMMER", "BOOSTER_BRUSH",
		"BOOSTER_OCTOPUS", "BOOSTER_SUPER_COLOR", "HIGHEST_LEVEL", "UNLOCKED_BIRDS", "SAVED_TIME",
	};

	private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };

	private readonly string folder;

	public GameServerData(string folder)
	{
		this.folder = folder;
	}

	private string InFolder(string name)
	{
		return Path.Combine(folder, name);
	}

	private static string BesideProgram(string name)
	{
		return Path.Combine(AppContext.BaseDirectory, name);
	}

	private static T Load<T>(string path, Func<T> empty)
	{
		return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : empty();
	}

	private void Save<T>(string name, T value)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(InFolder(name), JsonSerializer.Serialize(value, indented));
	}

	// fbid md5 -> level -> [score, stars]
	private Dictionary<string, Dictionary<int, int[]>> LoadScores()
	{
		string path = File.Exists(InFolder("scores.json")) ? InFolder("scores.json") : BesideProgram("seed-scores.json");
		return Load(path, () => new Dictionary<string, Dictionary<int, int[]>>());
	}

	public void SaveLevelScore(string fbid, int level, int score, int stars)
	{
		Dictionary<string, Dictionary<int, int[]>> scores = LoadScores();
		if (!scores.TryGetValue(fbid, out Dictionary<int, int[]> levels))
		{
			levels = scores[fbid] = new Dictionary<int, int[]>();
		}
		levels[level] = new[] { score, stars };
		Save("scores.json", scores);
	}

	// "level;score;stars;level;score;stars..." by level; empty when nothing was saved.
	public string LoadLevelScore(string fbid)
	{
		if (!LoadScores().TryGetValue(fbid, out Dictionary<int, int[]> levels))
		{
			return string.Empty;
		}
		return string.Join(";", levels.OrderBy(level => level.Key).Select(level => level.Key + ";" + level.Value[0] + ";" + level.Value[1]));
	}

	private Dictionary<string, Dictionary<string, string>> LoadSelfDataFile()
	{
		return Load(InFolder("selfdata.json"), () => new Dictionary<string, Dictionary<string, string>>());
	}

	public void SaveSelfData(string fbid, Dictionary<string, string> fields)
	{
		Dictionary<string, Dictionary<string, string>> selfData = LoadSelfDataFile();
		selfData[fbid] = selfDataFields.ToDictionary(name => name, name => fields.TryGetValue(name, out string value) ? value : string.Empty);
		Save("selfdata.json", selfData);
	}

	// The saved fields joined by ';' in SaveSelfData's order; all empty (";;...") when nothing was saved.
	public string LoadSelfData(string fbid)
	{
		LoadSelfDataFile().TryGetValue(fbid, out Dictionary<string, string> fields);
		return string.Join(";", selfDataFields.Select(name => fields != null ? fields[name] : string.Empty));
	}

	// "id;command;value;..." for the commands of commands.json meant for this user ("*": every user) and not deleted.
	public string LoadServerCommands(string uid)
	{
		List<Dictionary<string, string>> commands = Load(BesideProgram("commands.json"), () => new List<Dictionary<string, string>>());
		List<string> deleted = Load(InFolder("deleted-commands.json"), () => new List<string>());
		return string.Join(";", commands
			.Where(command => (command["uid"] == "*" || command["uid"] == uid) && !deleted.Contains(command["id"]))
			.Select(command => command["id"] + ";" + command["command"] + ";" + command["value"]));
	}

	public void DeleteServerCommand(string id)
	{
		List<string> deleted = Load(InFolder("deleted-commands.json"), () => new List<string>());
		if (!deleted.Contains(id))
		{
			deleted.Add(id);
			Save("deleted-commands.json", deleted);
		}
	}

	public void RecordStats(string handle, Dictionary<string, string> fields)
	{
		Directory.CreateDirectory(folder);
		string line = JsonSerializer.Serialize(new Dictionary<string, object>
		{
			{ "time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") },
			{ "handle", handle },
			{ "fields", fields },
		});
		File.AppendAllText(InFolder("stats.jsonl"), line + "\n");
	}
}
