// The level tutorials, the in-level menu and the level log.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
	private static string[] Popups()
	{
		return Start.ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name).ToArray();
	}

	private static bool TutorialShown()
	{
		return Object.FindObjectOfType<TutorialShroudGrid>() != null;
	}

	// each level with a tutorial shows it at its start; its swaps and taps move it on, its last dialogue's button ends it
	[Theory]
	[InlineData(1, "swap 4 3 3 3")]
	[InlineData(2, "swap 4 1 5 1", "tap 5 1", "swap 5 7 5 6", "swap 6 7 5 7")]
	[InlineData(5)]
	[InlineData(6, "swap 1 4 2 4")]
	[InlineData(7)]
	[InlineData(8, "swap 4 2 4 3")]
	[InlineData(12)]
	[InlineData(14)]
	[InlineData(30, "swap 3 3 2 3")]
	[InlineData(52)]
	[InlineData(104)]
	[InlineData(120)]
	public void LevelTutorialIsShownAndItsActionsEndIt(int level, params string[] actions)
	{
		Play.Boot(MatchGameRoot.SCENE, level);
		Assert.True(TutorialShown());
		// The tutorial is marked viewed as soon as the level boots.
		Assert.True(Start.Get<Player>().IsTutorialViewed((LevelNumber)level));
		int moves = (int)Start.Get<Player>().Moves;
		foreach (string action in actions)
		{
			string hint = Object.FindObjectOfType<TutorialShroudGrid>().txtHint.text;
			Start.Do(action);
			Assert.True(TutorialShown());
			Assert.NotEqual(hint, Object.FindObjectOfType<TutorialShroudGrid>().txtHint.text);
		}
		// Every action, booster taps included, spends one move.
		Assert.Equal(moves - actions.Length, (int)Start.Get<Player>().Moves);
		Start.Do("click TutorialShroudGrid.ButtonClicked");
		Assert.False(TutorialShown());
		Assert.False(Object.FindObjectOfType<TutorialView>().hasTutorial());
	}

	// the settings button opens the menu; its toggles mute sound and music, kept for the next start; rate us opens the store;
	// home opens the quit-level popup (leaving costs a life), whose quit goes back to the room
	[Fact]
	public void MenuMutesSoundAndMusicRatesAndQuitsTheLevel()
	{
		Play.Boot(MatchGameRoot.SCENE, 3);
		Start.Do("click GameMenuView.OnSettingsClicked");
		Start.Do("click Toggle.Press SFX");
		Start.Do("click Toggle.Press BGM");
		Assert.True(AudioSFX.muted);
		Assert.True(AudioBGM.muted);
		Assert.Equal(0f, Object.FindObjectOfType<AudioBGM>().GetComponent<AudioSource>().volume);
		Start.Do("click GameMenuView.OnRateUs");
		Assert.Contains("Application.OpenURL: market://details?id=com.valralix.homecraft", Engine.Log);

		// A fresh boot: muting SFX must survive it.
		Start.Boot(MatchGameRoot.SCENE, 3);
		Assert.True(AudioSFX.muted);
		Start.Do("click GameMenuView.OnSettingsClicked");
		Assert.True(Start.ActiveObjects(typeof(UnityEngine.UI.Toggle)).Cast<UnityEngine.UI.Toggle>().Single(t => t.name == "BGM").isOn);
		Start.Do("click Toggle.Press BGM");
		Assert.False(AudioBGM.muted);

		int lives = Start.Get<Player>().Lives;
		Start.Do("click GameMenuView.OnHomeButtonClicked");
		Assert.Equal(new[] { "LevelFailedView" }, Popups());
		// The life is taken when the popup opens; quitting from it does not take another.
		Assert.Equal(lives - 1, Start.Get<Player>().Lives);
		// Leaving the level does not quit the application.
		Assert.False(Engine.QuitRequested);
		Start.Do("click LevelFailedView.OnQuit");
		Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
		Assert.Equal(lives - 1, Start.Get<Player>().Lives);
	}

	// the level log (gameplay.log in the data folder) gets a line a turn: the swap, the booster tapped, with the level, turn and moves left
	[Fact]
	public void LevelLogWritesEachTurnToTheGameplayLog()
	{
		Play.Boot(MatchGameRoot.SCENE, 2);
		Start.Do("swap 4 1 5 1");
		Start.Do("tap 5 1");
		// Blank lines are not counted as turns.
		string[] lines = File.ReadAllLines(Path.Combine(Application.persistentDataPath, ViewConstant.LOG_FILENAME)).Where(l => l.Length > 0).ToArray();
		Assert.Equal(2, lines.Length);
		// Turn 1 logs the 7 moves held before the swap; turn 2 logs the 6 left.
		Assert.Matches(@"^\[ \d+:\d\d:\d\d\] \{""turn"":1,""moves"":7,""swap"":""\(6,2\) <> \(5,2\)"",""comment"":""SIMPLE <> SIMPLE"",""level"":2\}$", lines[0]);
		Assert.Matches(@"\{""turn"":2,""moves"":6,""swap"":""STRIPE_(VERTICAL|HORIZONTAL)"",""comment"":""booster activated by tap"",""level"":2\}$", lines[1]);

		// the layout it writes names level 7's two drums
		Play.Boot(MatchGameRoot.SCENE, 7);
		// The layout is comma-separated, and each drum cell is written as "d".
		Assert.Equal(2, Start.Get<LevelLogService>().formatGridLayout().Split(',').Count(cell => cell.Trim() == "d"));
	}
}
