// The room's services from the start: lives and their timer, Facebook through its stand-in, the game server and the stats.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Mia's id, used as a sender in the written file and checked later as the recipient of a sent
	/// life.
	/// </summary>
	private const string MIA = "100000000000002";

	private static string[] Popups()
	{
		return Start.ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name).ToArray();
	}

	// Connects to Facebook from the life shop, as a player does, and closes the app requests that it opens and the shop.
	private static void LogIn()
	{
		Start.Do("click HDRoomRoot.OnLivesAddClick");
		Start.Do("click LifeShopView.OnConnect");
		Start.Do("click FacebookAppRequestsView.OnCancel");
		Start.Do("click LifeShopView.OnCancel");
	}

	// A run ends the log-in (FacebookManager keeps it in statics).
	private static void LogOut()
	{
		// Without this, the next test would start already logged in.
		new FacebookManager().SignOut();
	}

	private static List<JsonElement> AppRequests()
	{
		string path = Path.Combine(Application.persistentDataPath, "facebook-apprequests.json");
		return JsonSerializer.Deserialize<List<JsonElement>>(File.ReadAllText(path));
	}

	private static string InServerData(string name)
	{
		return Path.Combine(Environment.GetEnvironmentVariable("GAME_SERVER_DATA"), name);
	}

	// The game does not wait for the answer to its posts: gives a post its moment on the clock to reach the server's file.
	private static bool Posted(string file, params string[] texts)
	{
		string path = InServerData(file);
		// Up to 100 tries 20 ms apart, about 2 s in all; a line counts only when it holds every
		// text.
		for (int i = 0; i < 100; i++)
		{
			if (File.Exists(path) && File.ReadLines(path).Any(line => texts.All(line.Contains)))
			{
				return true;
			}
			System.Threading.Thread.Sleep(20);
		}
		return false;
	}

	[Fact]
	public void QuittingALevelSpendsALifeAndTheRoomCountsDownTheNext()
	{
		Play.Boot(MatchGameRoot.SCENE);
		Start.Do("click MatchGameRoot.OnSettingsMenuHome");
		Assert.Contains("LevelFailedView", Popups());
		// The life is spent as soon as the failed popup opens; quitting afterwards takes no second
		// one.
		Assert.Equal(4, Start.Get<Player>().Lives);

		Start.Do("click LevelFailedView.OnQuit");
		Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
		Assert.Equal(4, Start.Get<Player>().Lives);
		TextMeshProUGUI timer = UnityEngine.Object.FindObjectOfType<LifeMeterView>().GetComponentsInChildren<TextMeshProUGUI>(true).Single();
		// The count starts at 30:00 and may have ticked a few seconds by the time it is read.
		Assert.Matches("^(30:00|29:5[0-9])$", timer.text);
	}

	// The timer counts on the clock: a life each 1800 s since the saved time, up to five, the rest of the half hour kept.
	[Theory]
	[InlineData(2, 3700, 4, 100)]
	[InlineData(3, 7200, 5, 0)]
	[InlineData(4, 600, 4, 600)]
	public void TheLifeTimerGivesALifeEachHalfHourUpToFive(int lives, int secondsAgo, int livesNow, int secondsIntoNext)
	{
		// For example, 2 lives saved 3700 s ago gain 2 (3600 s) and sit 100 s into the next; 3
		// lives after 7200 s would reach 7 but stop at 5.
		Play.Boot(HDRoomRoot.SCENE);
		PlayerPrefs.SetInt("Life", lives);
		// The time is stored the way the game reads it, as DateTime.ToBinary in text.
		PlayerPrefs.SetString("LifeLastIncreasedTime", DateTime.Now.AddSeconds(-secondsAgo).ToBinary().ToString());
		Start.Boot(HDRoomRoot.SCENE, 1);

		Player player = Start.Get<Player>();
		Assert.Equal(livesNow, player.Lives);
		if (livesNow < 5)
		{
			// The range allows for the seconds that pass during the boot.
			Assert.InRange((DateTime.Now - player.LifeIncreased).TotalSeconds, secondsIntoNext - 1, secondsIntoNext + 5);
		}
	}

	// a life received while the timer counts (3 lives to 4) restarts it; the old count, nearly done, gives no life when it ends
	[Fact]
	public void ARestartedLifeTimerLeavesTheOldCountBehind()
	{
		Play.Boot(HDRoomRoot.SCENE);
		PlayerPrefs.SetInt("Life", 3);
		// Half a second short of the next life.
		PlayerPrefs.SetString("LifeLastIncreasedTime", DateTime.Now.AddSeconds(-1799.5).ToBinary().ToString());
		Start.Boot(HDRoomRoot.SCENE, 1);
		Player player = Start.Get<Player>();
		player.AddLife(1, 0);
		// Real time passes the old count's end, then the game runs so the timer can act on it.
		System.Threading.Thread.Sleep(2000);
		Start.Run(3f);
		Assert.Equal(4, player.Lives);
		// 29:xx means the count restarted from the added life rather than having ended.
		Assert.Matches(@"^29:\d\d$", UnityEngine.Object.FindObjectOfType<LifeMeterView>().GetComponentsInChildren<TextMeshProUGUI>(true).Single().text);
	}

	[Fact]
	public void LogInLoadsFriendsTheirScoresBesideALevelAndTheAppRequests()
	{
		Play.BootPastTheRoomTutorial();
		// before the two requests of the data file, one with no data (a plain invite) and one with no sender
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "facebook-apprequests.json"), JsonSerializer.Serialize(new object[]
		{
			new { id = "500000000000010", from = new { id = MIA, name = "Mia" }, to = new[] { "100000000000001" } },
			new { id = "500000000000011", to = new[] { "100000000000001" }, data = "sendlife" },
		}.Concat(JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json")))["apprequests"].EnumerateArray().Cast<object>())));
		try
		{
			LogIn();
			FacebookManager facebook = Start.Get<FacebookManager>();
			Assert.Equal("Alex", FacebookManager.fbname);
			Assert.Equal(new[] { "Mia", "Sam", "Noor" }, facebook.GetFacebookFriends().Select(f => f.GetFacebookName()));
			// Neither added entry loads as a request; only the file's two own requests remain.
			Assert.Equal(new[] { ActionType.ASK_FOR_LIFE, ActionType.SEND_LIFE }, facebook.facebookAppRequests.Select(r => r.GetActionType()));

			Start.Do("click HDRoomRoot.OnLevelPlayClick");
			LevelDetailView detail = (LevelDetailView)Start.ActiveObjects(typeof(LevelDetailView)).Single();
			// the player's own score shows too once the server holds one (another test may have saved it)
			FriendScoreView[] ranking = detail.friendScoreSectionView.gContent.GetComponentsInChildren<FriendScoreView>().Where(f => !f.isSelf).ToArray();
			Assert.Equal(new[] { "Noor", "Mia", "Rainbow", "Sam", "Charlie", "Barry", "Kestrel", "Gunter" }, ranking.Select(f => f.txtName.text));
			// The four highest scores, in descending order.
			Assert.Equal(new[] { "2100", "1850", "1800", "1400" }, ranking.Take(4).Select(f => f.txtScore.text));
		}
		finally
		{
			// Logs out even when an assert fails, so the log-in does not leak into the next test.
			LogOut();
		}
	}

	[Fact]
	public void InvitingAndAskingForLivesGoOutAsAppRequests()
	{
		Play.Boot(HDRoomRoot.SCENE);
		try
		{
			LogIn();
			Start.Do("click HDRoomRoot.OnLivesAddClick");
			Start.Do("click LifeShopView.OnInvite");
			Start.Do("click LifeShopView.OnCancel");
			Start.Get<Player>().Lives = 3;
			Start.Do("click HDRoomRoot.OnLivesAddClick");
			Start.Do("click LifeShopView.OnAskForLife");

			// The first two entries are the requests already in the file; the rest are what was
			// sent.
			List<JsonElement> sent = AppRequests().Skip(2).ToList();
			// An invite has empty data and no recipients; an ask goes to three friends.
			Assert.Equal(new[] { "", "askforlife" }, sent.Select(r => r.GetProperty("data").GetString()));
			Assert.Equal(0, sent[0].GetProperty("to").GetArrayLength());
			Assert.Equal(3, sent[1].GetProperty("to").GetArrayLength());
		}
		finally
		{
			LogOut();
		}
	}

	// The log-in opens the app requests: accepting sends a life to a selected asker and takes a selected sent life, and
	// deletes what it handled; an unselected ask stays, with no life sent. The shop then offers Ask, not Connect.
	[Fact]
	public void AcceptingAppRequestsSendsALifeToTheAskerAndTakesTheSentLife()
	{
		Play.Boot(HDRoomRoot.SCENE);
		try
		{
			Start.Get<Player>().Lives = 3;
			Start.Do("click HDRoomRoot.OnLivesAddClick");
			Start.Do("click LifeShopView.OnConnect");
			Assert.Equal(new[] { "Mia needs help!\nSend a free life!", "Sam sent you a life!" },
				Start.ActiveObjects(typeof(FacebookFriendAppRequestView)).Select(r => ((FacebookFriendAppRequestView)r).textDescription.text));
			Start.Do("click FacebookAppRequestsView.OnAccept");
			Assert.Equal(4, Start.Get<Player>().Lives);
			// Both handled requests are deleted, leaving only the life sent to Mia.
			JsonElement sent = Assert.Single(AppRequests());
			Assert.Equal("sendlife", sent.GetProperty("data").GetString());
			Assert.Equal(MIA, sent.GetProperty("to")[0].GetString());
			Start.Do("click LifeShopView.OnCancel");
			Start.Do("click HDRoomRoot.OnLivesAddClick");
			LifeShopView shop = (LifeShopView)Start.ActiveObjects(typeof(LifeShopView)).Single();
			Assert.True(shop.gButtonAsk.activeSelf);
			Assert.False(shop.gButtonConnect.activeSelf);

			// Logged out before booting again, or the new boot would already be connected.
			LogOut();
			Play.Boot(HDRoomRoot.SCENE);
			Start.Do("click HDRoomRoot.OnLivesAddClick");
			Start.Do("click LifeShopView.OnConnect");
			// Both requests start selected; this unselects the ask, at index 0.
			Start.Do("click FacebookFriendAppRequestView.OnSelect 0");
			Start.Do("click FacebookAppRequestsView.OnAccept");
			// The unselected ask stays, and no life is sent for it.
			Assert.Equal(new[] { "askforlife" }, AppRequests().Select(r => r.GetProperty("data").GetString()));
		}
		finally
		{
			LogOut();
		}
	}

	// GameOverCommand saves a won level's score; the next log-in (a new install of the same player) loads it back,
	// and the server's commands (addfunds) are taken once.
	[Fact]
	public void LevelScoreIsSavedToTheServerAndLoadedBackOnTheNextLogIn()
	{
		Play.Boot(HDRoomRoot.SCENE);
		try
		{
			LogIn();
			// Level 3, score 2345, 2 stars, as the asserts below read them back.
			Start.Get<DatabaseManager>().SaveLevelScore(3, 2345, 2);
			// The post is not awaited, so the test waits for the server file.
			Assert.True(Posted("scores.json", "2345"));

			LogOut();
			// A new data folder stands for a new install of the same player.
			Play.Boot(HDRoomRoot.SCENE);
			Assert.NotEqual(2345, Start.Get<Player>().GetScore((LevelNumber)3));
			LogIn();
			Player player = Start.Get<Player>();
			Assert.Equal(2345, player.GetScore((LevelNumber)3));
			Assert.Equal(2, player.GetStars((LevelNumber)3));
			// The server's command, once taken, is listed among the deleted ones.
			Assert.Contains("\"1\"", File.ReadAllText(InServerData("deleted-commands.json")));
		}
		finally
		{
			LogOut();
		}
	}

	[Fact]
	public void StatsManagerSendsTheLogInToTheStatsServer()
	{
		Play.Boot(HDRoomRoot.SCENE);
		string id = Start.Get<StatsManager>().getUserId();
		// The log-in event must carry this player's id.
		Assert.True(Posted("stats.jsonl", "\"hclogin\"", id));
	}
}
