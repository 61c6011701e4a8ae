// The hand boosters chosen from the bar and applied on a cell, and the pre-level boosters bought in the level detail.
using System.Linq;
using UnityEngine;
using Xunit;

public class HandBoosterTests
{
	private static string[] Popups()
	{
		return Start.ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name).ToArray();
	}

	private static int Amount(BoosterType type)
	{
		// The bool is ignored; only the out value is used.
		Start.Get<Player>().HasBoosterAsset(type, out int amount);
		return amount;
	}

	private static IElement[] Row(int row)
	{
		Grid grid = Start.Get<Grid>();
		return Enumerable.Range(0, grid.ColumnCount).Select(column => grid.getElement(row, column, ElementLayer.TOP)).ToArray();
	}

	private static int Count(ElementType type)
	{
		Grid grid = Start.Get<Grid>();
		return Enumerable.Range(0, grid.RowCount * grid.ColumnCount).Count(i => grid.getElement(i / grid.ColumnCount, i % grid.ColumnCount, ElementLayer.TOP)?.Type == type);
	}

	// level 5 gives three hammers with its tutorial: one knocks the stone out of its cell, costs no move and leaves two
	[Fact]
	public void HammerKnocksOutTheTappedStoneAndOneHammerIsSpent()
	{
		Play.Boot(MatchGameRoot.SCENE, 5);
		// The tutorial is closed by its button here, not by taps.
		Start.Do("click TutorialShroudGrid.ButtonClicked");
		Assert.Equal(ElementType.BLOCKER_STONE, Row(6)[1].Type);
		Start.Do("click HandBoosterAssetView.OnSelect HUMMER");
		Assert.Equal(BoosterType.HUMMER, Start.Get<HandBoosterSelection>().Value);
		Start.Do("tap 6 1");
		Assert.NotEqual(ElementType.BLOCKER_STONE, Row(6)[1].Type);
		// The level's bar and the player's stock both go from three to two.
		Assert.Equal(2, Start.Get<HandBoosterAssets>()[BoosterType.HUMMER].Amount);
		Assert.Equal(2, Amount(BoosterType.HUMMER));
		Assert.True(Start.Get<HandBoosterSelection>().IsEmpty);
		// 22 relies on the hammer costing no move.
		Assert.Equal(22, (int)Start.Get<Player>().Moves);
	}

	// level 7 has the hammer and the brush in its bar: the brush sweeps the tapped row, steel cages too; the hammer, none left, opens its shop
	[Fact]
	public void BrushSweepsTheRowThenAnEmptyHammerOpensTheBoosterShop()
	{
		Play.Boot(MatchGameRoot.SCENE, 7);
		Start.Do("click TutorialShroudGrid.ButtonClicked");
		Assert.Contains(Row(3), e => e.Type == ElementType.STEELCAGE);
		Start.Do("click HandBoosterAssetView.OnSelect BRUSH");
		Start.Do("tap 3 3");
		Assert.DoesNotContain(Row(3), e => e.Type == ElementType.STEELCAGE);
		Assert.Equal(2, Amount(BoosterType.BRUSH));
		Assert.Empty(Popups());

		Start.Do("click HandBoosterAssetView.OnSelect HUMMER");
		// Level 7's bar has no hammers left, so choosing one opens the shop and nothing stays
		// selected.
		Assert.Equal(new[] { "NewBoosterShopView" }, Popups());
		Assert.Equal(BoosterType.HUMMER, NewBoosterShopView.boosterType);
		Assert.True(Start.Get<HandBoosterSelection>().IsEmpty);
	}

	// octopus and super colour are in the bar when the player holds some: the octopus clears the tapped column, the super colour
	// every piece of the tapped colour, and each is counted down; with none left, its shop opens
	[Fact]
	public void OctopusClearsTheColumnAndSuperColourTheColourAndEachIsSpent()
	{
		Play.BootPastTheRoomTutorial();
		Player player = Start.Get<Player>();
		// The stock is given before play, so the bar shows both boosters.
		player.SetLastPlayedLevelNumber((LevelNumber)3);
		player.IncreaseBoosterAsset(BoosterType.OCTOPUS);
		player.IncreaseBoosterAsset(BoosterType.SUPER_COLOR);
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Start.Do("click LevelDetailView.OnPlay");
		Grid grid = Start.Get<Grid>();

		// Tokens are taken before the tap, because refills put new elements into the same cells.
		// Each original token must then be gone.
		Token[] column = Enumerable.Range(0, grid.RowCount).Select(row => grid.getElement(row, 2, ElementLayer.TOP).Token).ToArray();
		Start.Do("click HandBoosterAssetView.OnSelect OCTOPUS");
		Start.Do("tap 0 2");
		Assert.All(column, token => Assert.Null(grid.getElement(token)));
		Assert.Equal(0, Amount(BoosterType.OCTOPUS));

		ElementColor color = ((IElementColorable)grid.getElement(1, 1, ElementLayer.TOP)).Color;
		Token[] colored = Enumerable.Range(0, grid.RowCount * grid.ColumnCount).Select(i => grid.getElement(i / grid.ColumnCount, i % grid.ColumnCount, ElementLayer.TOP))
			.Where(e => e is ElementSimpleAbstract && ((IElementColorable)e).Color == color).Select(e => e.Token).ToArray();
		Start.Do("click HandBoosterAssetView.OnSelect SUPER_COLOR");
		Start.Do("tap 1 1");
		Assert.All(colored, token => Assert.Null(grid.getElement(token)));
		Assert.Equal(0, Amount(BoosterType.SUPER_COLOR));
		Assert.True(Start.Get<HandBoosterSelection>().IsEmpty);
		Assert.Empty(Popups());

		Start.Do("click HandBoosterAssetView.OnSelect SUPER_COLOR");
		Assert.Equal(new[] { "NewBoosterShopView" }, Popups());
	}

	// the three pre-level boosters enabled in level 12's detail: five more moves, three stripes and two super colours on the board
	[Fact]
	public void PreLevelBoostersEnabledInTheLevelDetailAreAppliedWhenTheLevelStarts()
	{
		Play.BootPastTheRoomTutorial();
		Player player = Start.Get<Player>();
		player.SetLastPlayedLevelNumber((LevelNumber)12);
		foreach (BoosterType type in new[] { BoosterType.PRE_LEVEL_EXTRA_MOVES, BoosterType.PRE_LEVEL_STRIPE_BOMBS, BoosterType.PRE_LEVEL_SUPER_COLORS })
		{
			// Two of each are given, so one of each is left after the start spends one.
			player.IncreaseBoosterAsset(type, 2);
		}
		Start.Do("click HDRoomRoot.OnLevelPlayClick");
		Start.Do("click ExtraMovesBoosterButtonView.OnClick");
		Start.Do("click StripeBombsBoosterButtonView.OnClick");
		Start.Do("click SuperColorsBoosterButtonView.OnClick");
		Assert.Equal(3, player.GetPreLevelBoosterList().Count);
		Start.Do("click LevelDetailView.OnPlay");
		// Gives the start time to place the pre-level boosters before the board is read.
		Start.Run(3f);

		Assert.Equal(HDGlobal.LevelConfig.Data.moves + 5, (int)Start.Get<Player>().Moves);
		Assert.Equal(3, Count(ElementType.BOOSTER_STRIPE_HORIZONTAL) + Count(ElementType.BOOSTER_STRIPE_VERTICAL));
		Assert.Equal(2, Count(ElementType.BOOSTER_SUPER_COLOR));
		// The list is emptied once the boosters are applied.
		Assert.Empty(player.GetPreLevelBoosterList());
		Assert.Equal(1, Amount(BoosterType.PRE_LEVEL_EXTRA_MOVES));
		Assert.Equal(1, Amount(BoosterType.PRE_LEVEL_STRIPE_BOMBS));
		Assert.Equal(1, Amount(BoosterType.PRE_LEVEL_SUPER_COLORS));
	}
}
