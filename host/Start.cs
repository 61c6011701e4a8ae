// The start's engine part: registers the scenes and prefabs, runs frames, turns a player's action into input
// or a button press, and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Start
{
	public const float FRAME = 1f / 30f;
	public const float SETTLE_SECONDS = 4f;

	private static int logShown;

	// The game-server stand-in on this machine; the game's requests reach it through http_proxy.
	public static void Serve()
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		if (Environment.GetEnvironmentVariable("GAME_SERVER_DATA") == null)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(data, "server"));
		}
		int port = GameServerHost.Start(0);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
	}

	// Loads the first scene, as starting the game (or pressing Play with that scene open) would.
	public static void Boot(string scene, int level)
	{
		Engine.Reset();
		strange.extensions.context.impl.Context.firstContext = null;
		HDGlobal.crossContext = null;
		HDGlobal.NextRoom = null;
		MatchGameContext.defaultLevel = level;
		logShown = 0;

		Engine.RegisterScene(HDRoomRoot.SCENE, RoomScene.Build);
		Engine.RegisterScene(MatchGameRoot.SCENE, MatchScene.Build);
		Popups.RegisterPrefabs();
		RoomScene.RegisterPrefabs();
		MatchScene.RegisterPrefabs();

		SceneManager.LoadScene(scene);
		Run(SETTLE_SECONDS);
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FRAME)
		{
			Engine.RunFrame(FRAME);
		}
	}

	// One action; returns what the screen shows after it.
	public static string Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "tap":
					if (SceneManager.GetActiveScene().name == HDRoomRoot.SCENE)
					{
						RoomScene.Tap(words[1]);
						break;
					}
					MatchScene.Tap(int.Parse(words[1]), int.Parse(words[2]));
					break;
				case "swap":
					MatchScene.Swap(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
					break;
				case "click":
					Click(words[1], words.Length > 2 ? words[2] : null);
					break;
				case "wait":
					Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "state":
					break;
				default:
					return "unknown action: " + line;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
		{
			return "cannot do '" + line + "': " + e.Message;
		}
		if (words[0] != "wait" && words[0] != "state")
		{
			Run(SETTLE_SECONDS);
		}
		return Describe();
	}

	// A button press: calls TYPE.METHOD [ARG] on the active object of that type, as the editor's wiring would.
	// TYPE is a game type or a UnityEngine.UI one (Toggle.Press presses a toggle). For a method that takes no argument, ARG picks
	// one of several active objects: its index among them (creation order), its name, or the value of one of its enum properties
	// (e.g. a HandBoosterAssetView's BoosterType HUMMER). Where the scene wires a button or toggle to the method, the press is
	// refused while that button is hidden, not enabled or not interactable.
	public static void Click(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0)
		{
			throw new ArgumentException("click takes TYPE.METHOD");
		}
		string typeName = target.Substring(0, dot);
		string methodName = target.Substring(dot + 1);
		Type type = typeof(HDRoomRoot).Assembly.GetType(typeName) ?? typeof(UnityEngine.UI.Toggle).Assembly.GetType("UnityEngine.UI." + typeName)
			?? throw new ArgumentException("no type " + typeName);
		UnityEngine.Object view = ActiveObjects(type).LastOrDefault() ?? throw new InvalidOperationException("no active " + typeName);
		MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(m => m.Name == methodName).ToArray();
		MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
			?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
			?? throw new ArgumentException("no method " + target + (arg == null ? "()" : "(arg)"));
		if (arg != null && method.GetParameters().Length == 0)
		{
			view = (int.TryParse(arg, out int index) ? ActiveObjects(type).ElementAtOrDefault(index)
				: ActiveObjects(type).FirstOrDefault(o => o.name == arg || type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Any(p => p.PropertyType.IsEnum && p.GetValue(o).ToString() == arg)))
				?? throw new InvalidOperationException("no active " + typeName + " " + arg);
			arg = null;
		}
		Selectable button = view as Selectable ?? ((Component)view).transform.root.GetComponentsInChildren<Wiring>(true)
			.FirstOrDefault(wiring => wiring.target == (Component)view && wiring.method == methodName)?.GetComponent<Selectable>();
		if (button != null && !(button.gameObject.activeInHierarchy && button.enabled && button.interactable))
		{
			throw new InvalidOperationException(string.Format("{0} cannot be pressed: it is {1}", button.name, button.gameObject.activeInHierarchy ? "not enabled" : "hidden"));
		}
		object[] parameters = null;
		if (arg != null)
		{
			Type parameterType = method.GetParameters()[0].ParameterType;
			parameters = new object[] { parameterType.IsEnum ? Enum.Parse(parameterType, arg) : Convert.ChangeType(arg, parameterType, System.Globalization.CultureInfo.InvariantCulture) };
		}
		method.Invoke(view, parameters);
	}

	public static IEnumerable<UnityEngine.Object> ActiveObjects(Type type)
	{
		return UnityEngine.Object.FindObjectsOfType(type).Where(o => ((Component)o).gameObject.activeInHierarchy);
	}

	public static T Get<T>()
	{
		ContextView root = UnityEngine.Object.FindObjectOfType<ContextView>();
		return ((strange.extensions.context.impl.Context)root.context).injectionBinder.GetInstance<T>();
	}

	public static string Describe()
	{
		StringBuilder screen = new StringBuilder();
		screen.AppendLine("scene: " + SceneManager.GetActiveScene().name);
		if (UnityEngine.Object.FindObjectOfType<ContextView>() != null)
		{
			Player player = Get<Player>();
			screen.AppendLine(string.Format("stars: {0}  coins: {1}  gems: {2}  lives: {3}  level: {4}",
				player.GetStarsList().Sum(), player.Coins, player.Gems, player.Lives, (int)player.LevelNumber));
		}
		if (SceneManager.GetActiveScene().name == MatchGameRoot.SCENE)
		{
			MatchScene.Describe(screen);
		}
		else
		{
			RoomScene.Describe(screen);
		}
		screen.AppendLine("popups: " + string.Join(", ", ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name)));
		for (; logShown < Engine.Log.Count; logShown++)
		{
			screen.AppendLine("log: " + Engine.Log[logShown]);
		}
		return screen.ToString().TrimEnd();
	}
}
