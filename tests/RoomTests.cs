// The room's jobs from the start: buying stuff, the play button, the shops.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Tests for the room scene, driven the way a player would use it. Each test boots with Play.Boot,
/// which gives it a fresh data folder, then clicks through Start.Do and reads the results from the
/// scene's components. Start.Boot reloads the scene but keeps the same folder, so a reload shows
/// what the game saved and restores.
/// </summary>
public class RoomTests
{
	private static HDRoomStuffView Stuff(string name)
	{
		// Without the includeInactive flag only active views are searched, and First throws if no
		// view has that name.
		return HDRoomRoot.instance.GetComponentsInChildren<HDRoomStuffView>().First(s => s.name == name);
	}

	private static string[] Popups()
	{
		return Start.ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name).ToArray();
	}

	private static HDTutorialRoom Tutorial()
	{
		// Inactive objects are included so the tutorial is still found after it hides itself,
		// which the GetActive check relies on.
		return HDRoomRoot.instance.GetComponentsInChildren<HDTutorialRoom>(true).Single();
	}

	private static bool PlayButtonShown()
	{
		// activeSelf reads the button's own flag, so a hidden parent would not make it false.
		return HDRoomRoot.instance.GetComponentsInChildren<Transform>(true).Single(t => t.name == "Level Play Button").gameObject.activeSelf;
	}

	// the first room's tutorial walks along the purchase, one step a click, and shows the play button at its end
	[Fact]
	public void BoughtStuffAndItsVariantAreSavedAndRestoredAlongTheTutorial()
	{
		// A fresh data folder has no saved tutorial step, so the room starts at SHOW_PRICE.
		Play.Boot(HDRoomRoot.SCENE);
		Assert.Equal((int)HDTutorialRoom.Step.SHOW_PRICE, Tutorial().GetStep());
		Start.Do("click HDRoomStuffSelectorView.OnClicked");
		Assert.Equal((int)HDTutorialRoom.Step.BUY_STUFF, Tutorial().GetStep());
		Start.Do("click HDStuffPriceLabel.OnBuyClick");
		Assert.Equal((int)HDTutorialRoom.Step.SELECT_STUFF_VARIANT, Tutorial().GetStep());
		// The argument 2 picks the variant that the reload below must bring back.
		Start.Do("click HDStuffBrowser.OnVariantClick 2");
		Assert.Equal((int)HDTutorialRoom.Step.ACCEPT_STUFF_VARIANT, Tutorial().GetStep());
		Assert.False(PlayButtonShown());
		Start.Do("click HDStuffBrowser.OnAcceptClick");
		Assert.Equal((int)HDTutorialRoom.Step.PLAY_LEVEL, Tutorial().GetStep());
		Assert.True(PlayButtonShown());
		Assert.Equal(800, Start.Get<Player>().Coins);
		Assert.True(Stuff("Sofa").GetPurchased());

		// A reload in the same folder must restore the purchase, the variant and the tutorial step
		// from saved data alone.
		Start.Boot(HDRoomRoot.SCENE, 1);
		Assert.True(Stuff("Sofa").GetPurchased());
		Assert.Equal(2, Stuff("Sofa").GetVariant());
		Assert.False(Stuff("Table").GetPurchased());
		Assert.Equal((int)HDTutorialRoom.Step.PLAY_LEVEL, Tutorial().GetStep());
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Assert.False(Tutorial().GetActive());
	}

	// a player past level 500 sees the level 550 reward panel; past level 550 the reward popup opens once and gives 20 gems, 2 stripe bombs
	[Fact]
	public void LevelRewardIsAnnouncedThenGivenOncePastItsLevel()
	{
		Play.Boot(HDRoomRoot.SCENE);
		PlayerPrefs.SetInt("LastPlayedLevelNumber", 520);
		// The pref is only read when the room boots, so a reload is needed for 520 to take effect.
		Start.Boot(HDRoomRoot.SCENE, 1);
		Assert.True(HDRoomRoot.instance.GetComponentsInChildren<HDLevelRewardPanel>(true).Single().gameObject.activeSelf);
		Assert.Empty(Popups());
		Start.Do("click HDRoomRoot.OpenLevelRewardAbout");
		Assert.Equal(new[] { "HDLevelRewardAboutPopup" }, Popups());
		Start.Do("click HDLevelRewardAboutPopup.OnOK");
		Assert.Empty(Popups());

		// 551 is past 550, so this reload gives the reward instead of only announcing it.
		PlayerPrefs.SetInt("LastPlayedLevelNumber", 551);
		Start.Boot(HDRoomRoot.SCENE, 1);
		Assert.Equal(new[] { "HDLevelRewardPopup" }, Popups());
		Start.Do("click HDLevelRewardPopup.OnOK");
		Player player = Start.Get<Player>();
		player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out int stripeBombs);
		// 35 starting gems plus the reward's 20.
		Assert.Equal(35 + 20, player.Gems);
		Assert.Equal(2, stripeBombs);
		Assert.False(HDRoomRoot.instance.GetComponentsInChildren<HDLevelRewardPanel>(true).Single().gameObject.activeSelf);

		// A third reload shows no popup and no more gems, so the reward is given once.
		Start.Boot(HDRoomRoot.SCENE, 1);
		Assert.Empty(Popups());
		Assert.Equal(35 + 20, Start.Get<Player>().Gems);
	}

	[Fact]
	public void PlayButtonOpensTheLevelDetailThenTheMatchScene()
	{
		Play.BootPastTheRoomTutorial();
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Assert.Contains("LevelDetailView", Popups());
		Start.Do("click LevelDetailView.OnPlay");
		Assert.Equal(MatchGameRoot.SCENE, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithNoLivesPlayOpensTheLifeShopThatSellsLivesForGems()
	{
		Play.BootPastTheRoomTutorial();
		Player player = Start.Get<Player>();
		// Lives are set on the Player directly, and the play click reads them from there.
		player.Lives = 0;
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Start.Do("click LevelDetailView.OnPlay");
		Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
		Assert.Contains("LifeShopView", Popups());
		Start.Do("click LifeShopView.OnItemSelected");
		Assert.Equal(5, player.Lives);
		// Five lives cost 25 of the 35 starting gems, leaving 10.
		Assert.Equal(35 - 25, player.Gems);
	}

	// what the game hides or disables cannot be pressed: the play button during the room's tutorial, the life shop's item with
	// full lives, a pre-level booster locked on level 1
	[Fact]
	public void HiddenOrDisabledButtonsCannotBePressed()
	{
		Play.Boot(HDRoomRoot.SCENE);
		// Start.Do answers "cannot do" for a refused click instead of throwing, so the test can go
		// on.
		Assert.StartsWith("cannot do", Start.Do("click HDRoomRoot.OnLevelPlayClick"));
		Start.Do("click HDRoomRoot.OnLivesAddClick");
		Assert.StartsWith("cannot do", Start.Do("click LifeShopView.OnItemSelected"));
		// The refused item leaves the life shop as the only open popup.
		Assert.Equal(new[] { "LifeShopView" }, Popups());

		// A second boot in the same test starts over with a new folder.
		Play.BootPastTheRoomTutorial();
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Assert.StartsWith("cannot do", Start.Do("click ExtraMovesBoosterButtonView.OnClick"));
		Assert.Equal(new[] { "LevelDetailView" }, Popups());
	}

	[Fact]
	public void GemShopPurchaseAnswersUnpaid()
	{
		Play.Boot(HDRoomRoot.SCENE);
		Start.Do("click HDRoomRoot.OnGemAddClick");
		Start.Do("click GemItemView.OnItemSelected");
		Assert.Contains("PurchaseFailedView", Popups());
		// The failed purchase leaves the starting 35 gems unchanged.
		Assert.Equal(35, Start.Get<Player>().Gems);
	}

	[Fact]
	public void PreLevelBoosterShopRefusesShortGemsThenSellsForGems()
	{
		Play.BootPastTheRoomTutorial();
		Player player = Start.Get<Player>();
		// Past level 12 the extra moves booster is unlocked, so its shop can open.
		player.SetLastPlayedLevelNumber((LevelNumber)12);
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Start.Do("click ExtraMovesBoosterButtonView.OnClick");
		Assert.Contains("PreBoosterShopView", Popups());
		// 35 gems are short of the price, so the gem shop opens in place of a sale.
		Start.Do("click BoosterItemView.OnItemSelected");
		Assert.Contains("GemShopView", Popups());
		Assert.Equal(35, player.Gems);

		Start.Do("click GemShopView.OnCancel");
		Start.Do("click HDRoomRoot.IncreaseMoreGems");
		Start.Do("click BoosterItemView.OnItemSelected");
		player.HasBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, out int amount);
		Assert.Equal(3, amount);
		// IncreaseMoreGems took gems to 1035, and the pack of 3 cost 60.
		Assert.Equal(1035 - 60, player.Gems);
	}
}
