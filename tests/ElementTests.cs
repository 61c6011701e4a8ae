// The blockers, covers, chargeables and sinkers from the start: each on the board of a shipped level, hit as its code says,
// its goal, and its mechanic after the move.
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ElementTests
{
	/// <summary>
	/// The four orthogonal offsets; SwapNear uses them to look at the cells beside its target.
	/// </summary>
	private static readonly (int, int)[] Sides = { (0, 1), (1, 0), (0, -1), (-1, 0) };

	private static ElementColor? Color(Grid grid, int row, int column)
	{
		// Off-grid cells, empty cells and any element that is not SIMPLE give null, so blockers
		// and boosters never take part in a line and a null ends a run in Matched.
		IElement element = grid.hasCell(row, column) ? grid.getElement(row, column, ElementLayer.TOP) : null;
		return element != null && element.Type == ElementType.SIMPLE ? (element as IElementColorable)?.Color : null;
	}

	// The colour a cell lines up with: a simple element's, or that of the element a jelly chain holds.
	private static ElementColor? MatchColor(Grid grid, int row, int column)
	{
		IElement element = grid.hasCell(row, column) ? grid.getElement(row, column, ElementLayer.TOP) : null;
		// A jelly chain has no colour under Color, so it is never picked for a swap, but here it
		// still carries its element's colour into a line.
		return element is ElementJellyChain chain ? (chain.getProtegee() as IElementColorable)?.Color : Color(grid, row, column);
	}

	// The cells that line up three or more after the two cells swap their colours.
	private static HashSet<(int, int)> Matched(Grid grid, (int, int) a, (int, int) b)
	{
		// The two swapped cells read each other's colour. They use Color rather than MatchColor
		// because only simple elements are ever swapped.
		ElementColor? At(int r, int c) => (r, c) == a ? Color(grid, b.Item1, b.Item2) : (r, c) == b ? Color(grid, a.Item1, a.Item2) : MatchColor(grid, r, c);
		HashSet<(int, int)> cells = new HashSet<(int, int)>();
		// Both swapped cells are checked, since either one can start the match.
		foreach ((int, int) start in new[] { a, b })
		{
			ElementColor? color = At(start.Item1, start.Item2);
			// Only right and down are needed: the two loops below walk both ways, so (0,1) covers
			// the whole row run.
			foreach ((int dr, int dc) in new[] { (0, 1), (1, 0) })
			{
				List<(int, int)> line = new List<(int, int)> { start };
				// If a at (2,3) takes red and (2,4) and (2,5) are red, the line is [(2,3), (2,4),
				// (2,5)] and is kept. The null check keeps a colourless start from growing.
				for (int k = 1; color != null && At(start.Item1 + dr * k, start.Item2 + dc * k) == color; k++) line.Add((start.Item1 + dr * k, start.Item2 + dc * k));
				for (int k = 1; color != null && At(start.Item1 - dr * k, start.Item2 - dc * k) == color; k++) line.Add((start.Item1 - dr * k, start.Item2 - dc * k));
				// A union, so a cell in both a's line and b's line is kept once.
				if (line.Count >= 3) cells.UnionWith(line);
			}
		}
		return cells;
	}

	// A swap of two simple elements whose match lines up beside the cell (or on it, when the cell holds one).
	private static string SwapNear(int row, int column, bool on = false)
	{
		Grid grid = Start.Get<Grid>();
		// Scans row by row from the top left and pairs each cell only with its right and lower
		// neighbour, so each pair is tried once. The first pair that fits wins, and null means
		// none does.
		for (int r = 0; r < grid.RowCount; r++)
		{
			for (int c = 0; c < grid.ColumnCount; c++)
			{
				foreach ((int dr, int dc) in new[] { (0, 1), (1, 0) })
				{
					(int, int) a = (r, c), b = (r + dr, c + dc);
					// Skips a pair when either cell has no simple colour (this includes a
					// neighbour off the grid) or when both share a colour, because such a swap
					// changes nothing.
					if (Color(grid, r, c) == null || Color(grid, b.Item1, b.Item2) == null || Color(grid, r, c) == Color(grid, b.Item1, b.Item2))
					{
						continue;
					}
					HashSet<(int, int)> cells = Matched(grid, a, b);
					// With on, the target cell must be in the match. Otherwise one of its four
					// neighbours must be; neighbours off the grid are simply never found.
					if (on ? cells.Contains((row, column)) : Sides.Any(s => cells.Contains((row + s.Item1, column + s.Item2))))
					{
						return string.Format("swap {0} {1} {2} {3}", r, c, b.Item1, b.Item2);
					}
				}
			}
		}
		return null;
	}

	// A swap whose match clears a cell below the element, in its column, or else hits what blocks the cells beside them.
	private static string SwapBelow(IElement element)
	{
		Grid grid = Start.Get<Grid>();
		for (int row = grid.RowCount - 1; row > element.RC.row; row--)
		{
			if (grid.getElement(row, element.RC.column, ElementLayer.TOP) is IBoostable)
			{
				return string.Format("tap {0} {1}", row, element.RC.column);
			}
		}
		for (int row = grid.RowCount - 1; row > element.RC.row; row--)
		{
			string swap = SwapNear(row, element.RC.column, true);
			if (swap != null) return swap;
		}
		for (int row = grid.RowCount - 1; row > element.RC.row; row--)
		{
			foreach (int column in new[] { element.RC.column - 1, element.RC.column + 1 })
			{
				string swap = grid.hasCell(row, column) && Color(grid, row, column) == null ? SwapNear(row, column) : null;
				if (swap != null) return swap;
			}
		}
		return null;
	}

	// Any matching swap, from the bottom row up (or from the top row down).
	private static string AnySwap(bool topFirst = false)
	{
		Grid grid = Start.Get<Grid>();
		for (int i = 0; i < grid.RowCount; i++)
		{
			for (int c = 0; c < grid.ColumnCount; c++)
			{
				// i counts from the bottom row unless topFirst is set. Columns always go left to
				// right, so the swap chosen is the first one whose match covers a cell in that
				// order.
				string swap = SwapNear(topFirst ? i : grid.RowCount - 1 - i, c, true);
				if (swap != null) return swap;
			}
		}
		return null;
	}

	private static int Count(ElementType type)
	{
		Grid grid = Start.Get<Grid>();
		// The flat index i maps to row i / ColumnCount and column i % ColumnCount. With 8 columns,
		// i = 19 is row 2, column 3. hasCell skips holes in the board.
		return Enumerable.Range(0, grid.RowCount * grid.ColumnCount)
			.Count(i => grid.hasCell(i / grid.ColumnCount, i % grid.ColumnCount) && grid.getElement(i / grid.ColumnCount, i % grid.ColumnCount, ElementLayer.TOP)?.Type == type);
	}

	private static IElement Top(int row, int column)
	{
		return Start.Get<Grid>().getElement(row, column, ElementLayer.TOP);
	}

	private static int Score()
	{
		strange.extensions.context.impl.ContextView root = UnityEngine.Object.FindObjectOfType<strange.extensions.context.impl.ContextView>();
		return ((strange.extensions.context.impl.Context)root.context).injectionBinder.GetInstance<IPlayerAsset>(PlayerAssetType.SCORE).Amount;
	}

	private static int Charge(int row, int column)
	{
		// The cast throws if the top element is not IElementResistible.
		return ((IElementResistible)Top(row, column)).GetCharge();
	}

	private static int Goal(ElementType type)
	{
		// Single throws unless the level has exactly one goal of this type. fact is the amount
		// counted so far.
		return HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.Single(goal => goal.descriptor.elementType == type).fact;
	}

	private static IElement Find(ElementType type)
	{
		Grid grid = Start.Get<Grid>();
		// Returns the first match in row-major order, or null when the board has none.
		return Enumerable.Range(0, grid.RowCount * grid.ColumnCount)
			.Select(i => grid.hasCell(i / grid.ColumnCount, i % grid.ColumnCount) ? grid.getElement(i / grid.ColumnCount, i % grid.ColumnCount, ElementLayer.TOP) : null)
			.FirstOrDefault(element => element != null && element.Type == type);
	}

	// Matching swaps beside the cell (or anywhere, bottom first, when none is beside it) until the condition holds.
	private static void PlayNear(int row, int column, System.Func<bool> until, int most = 10)
	{
		// until is checked before every move, so nothing is played when it already holds. At most
		// `most` moves are made.
		for (int i = 0; i < most && !until(); i++)
		{
			Start.Do(SwapNear(row, column) ?? AnySwap());
		}
	}

	// Taps on the tutorial's shroud until it is gone.
	private static void SkipTutorial()
	{
		// The cap of four taps stops the loop from running forever on a shroud that does not
		// close.
		for (int i = 0; i < 4 && UnityEngine.Object.FindObjectOfType<TutorialShroudGrid>() != null; i++)
		{
			Start.Do("tap 0 0");
		}
	}

	// A hand booster bought before the level: the player's stock and the level's bar.
	private static void Give(BoosterType booster, int amount)
	{
		Start.Get<Player>().IncreaseBoosterAsset(booster, amount);
	}

	private static void Use(BoosterType booster, int row, int column)
	{
		// The booster is chosen in the bar first; the tap then applies it to the cell.
		Start.Do("click HandBoosterAssetView.OnSelect " + booster);
		Start.Do(string.Format("tap {0} {1}", row, column));
	}

	// level 5's bush and stone lose a charge to each adjacent match and go at none; level 6's teddy bears and level 7's drums
	// count for their goals when a match beside them hits them; the grid is idle after each move
	[Fact]
	public void BlockersAreHitByAdjacentMatchesAndCountForTheirGoals()
	{
		Play.Boot(MatchGameRoot.SCENE, 5);
		Assert.Equal(new[] { ElementType.BLOCKER_STONE_HEAD, ElementType.BLOCKER_STONE, ElementType.BLOCKER_BUSH },
			new[] { Top(6, 0).Type, Top(6, 1).Type, Top(6, 2).Type });
		// Charges at the start: 2 for (6,4) and 1 for (6,5).
		Assert.Equal(2, Charge(6, 4));
		Assert.Equal(1, Charge(6, 5));
		SkipTutorial();
		Start.Do(SwapNear(6, 5));
		// One adjacent match takes (6,5) from 1 to 0. The blocker is still there at zero and is
		// cleared only by the next hit.
		Assert.Equal(0, Charge(6, 5));
		// The exact score relies on the first swap found on level 5's fixed start board.
		Assert.Equal(80, Score());
		Start.Do(SwapNear(6, 5));
		Assert.Equal(ElementType.SIMPLE, Top(6, 5).Type);
		Assert.True(Start.Get<Grid>().IsIdle());

		Play.Boot(MatchGameRoot.SCENE, 6);
		Assert.Equal(ElementType.BLOCKER_COCOS, Top(3, 4).Type);
		Start.Do(SwapNear(3, 4));
		Assert.True(Goal(ElementType.BLOCKER_COCOS) > 0);

		Play.Boot(MatchGameRoot.SCENE, 7);
		SkipTutorial();
		PlayNear(6, 5, () => Goal(ElementType.BLOCKER_DJEMBE_DRUM) > 0);
		Assert.True(Goal(ElementType.BLOCKER_DJEMBE_DRUM) > 0);
		// A hit counts for the drum's goal, but the drum stays in its cell.
		Assert.Equal(ElementType.BLOCKER_DJEMBE_DRUM, Top(6, 5).Type);
		Assert.True(Start.Get<Grid>().IsIdle());
	}

	// a hammer takes one charge of level 30's stone rock a blow and clears it at none (its goal counts); level 5's stone head
	// takes no hammer: the hammer stays selected and unspent
	[Fact]
	public void ABlockersChargeGoesOneAHit()
	{
		Play.Boot(MatchGameRoot.SCENE, 30);
		SkipTutorial();
		Give(BoosterType.HUMMER, 2);
		Assert.Equal(ElementType.STONE_ROCK, Top(7, 6).Type);
		Assert.Equal(1, Charge(7, 6));
		// The first blow takes the charge from 1 to 0. The rock stays and its goal is not counted
		// yet.
		Use(BoosterType.HUMMER, 7, 6);
		Assert.Equal(ElementType.STONE_ROCK, Top(7, 6).Type);
		Assert.Equal(0, Charge(7, 6));
		Assert.Equal(0, Goal(ElementType.STONE_ROCK));
		Use(BoosterType.HUMMER, 7, 6);
		Assert.NotEqual(ElementType.STONE_ROCK, Top(7, 6).Type);
		Assert.Equal(1, Goal(ElementType.STONE_ROCK));

		Play.Boot(MatchGameRoot.SCENE, 5);
		SkipTutorial();
		// The stock is read after boot, so the comparison below shows the refused tap spent
		// nothing.
		int hammers = Start.Get<HandBoosterAssets>().Get(BoosterType.HUMMER).Amount;
		Use(BoosterType.HUMMER, 6, 0);
		Assert.Equal(ElementType.BLOCKER_STONE_HEAD, Top(6, 0).Type);
		Assert.Equal(hammers, Start.Get<HandBoosterAssets>().Get(BoosterType.HUMMER).Amount);
		Assert.Equal(BoosterType.HUMMER, Start.Get<HandBoosterSelection>().Value);
	}

	// level 7's cage lets its element go at an adjacent match; level 4's jelly and level 12's honey go under a match on them
	// (and count); level 8's jelly chain goes when its element is part of a match, the element staying
	[Fact]
	public void CoversAreBrokenByTheHitsTheirCodeTakes()
	{
		Play.Boot(MatchGameRoot.SCENE, 7);
		SkipTutorial();
		// Read before the swap, because the cell's top element changes once the cage goes.
		IElement caged = ((IElementCageable)Top(2, 1)).getProtegee();
		Assert.Equal(ElementType.SIMPLE, caged.Type);
		Start.Do(SwapNear(2, 1));
		// After the match the cell's top is the freed simple element, and the two other cages
		// stay.
		Assert.Equal(ElementType.SIMPLE, Top(2, 1).Type);
		Assert.Equal(2, Count(ElementType.CAGE));
		Assert.True(Start.Get<Grid>().IsIdle());

		Play.Boot(MatchGameRoot.SCENE, 4);
		// Jelly sits on the SUBSTATE layer, so Count, which only reads TOP, cannot see it.
		Assert.IsType<ElementJelly>(Start.Get<Grid>().getElement(3, 3, ElementLayer.SUBSTATE));
		Start.Do(SwapNear(3, 3, true));
		Assert.Null(Start.Get<Grid>().getElement(3, 3, ElementLayer.SUBSTATE));
		// The exact goal count depends on level 4's start board.
		Assert.Equal(3, Goal(ElementType.JELLY));

		Play.Boot(MatchGameRoot.SCENE, 8);
		SkipTutorial();
		Assert.Equal(4, Count(ElementType.JELLY_CHAIN));
		Start.Do(SwapNear(1, 1, true));
		Assert.Equal(3, Count(ElementType.JELLY_CHAIN));
		Assert.Equal(2, Goal(ElementType.SIMPLE));

		Play.Boot(MatchGameRoot.SCENE, 12);
		SkipTutorial();
		Assert.IsType<ElementBeeHoney>(Start.Get<Grid>().getElement(1, 1, ElementLayer.SUBSTATE));
		// Falls back to a match over the cell below when none covers (1,1).
		Start.Do(SwapNear(1, 1, true) ?? SwapNear(2, 1, true));
		Assert.True(Goal(ElementType.BEE_HONEY) > 0);
		Assert.True(Start.Get<Grid>().IsIdle());
	}

	// level 7's steel cage holds fast: its element cannot be swapped, and only a booster (the brush) frees it; level 104's ice
	// frees its chest at an adjacent match, and after a move that breaks no ice, the ice spreads over one more element
	[Fact]
	public void ACoverHoldsItsElementUntilTheRightHit()
	{
		Play.Boot(MatchGameRoot.SCENE, 7);
		SkipTutorial();
		Assert.Equal(ElementType.STEELCAGE, Top(3, 0).Type);
		int moves = (int)Start.Get<Player>().Moves;
		// A swap with the steel cage is refused, and it costs no move.
		Start.Do("swap 3 0 3 1");
		Assert.Equal(ElementType.STEELCAGE, Top(3, 0).Type);
		Assert.Equal(moves, (int)Start.Get<Player>().Moves);
		// No brush is given here; level 7's bar holds its own.
		Use(BoosterType.BRUSH, 3, 0);
		Assert.Equal(0, Count(ElementType.STEELCAGE));

		Play.Boot(MatchGameRoot.SCENE, 104);
		SkipTutorial();
		// The ice is IElementCageable and holds the chest.
		Assert.Equal(ElementType.CHEST, ((IElementCageable)Top(6, 3)).getProtegee().Type);
		Start.Do(SwapNear(6, 3));
		Assert.Equal(ElementType.CHEST, Top(6, 3).Type);
		int ice = Count(ElementType.ICE);
		// The test expects this top-first swap to break no ice. After it, exactly one more element
		// is iced.
		Start.Do(AnySwap(true));
		Assert.Equal(ice + 1, Count(ElementType.ICE));
	}

	// level 14: the colour-changing elements take a new colour after a move (and count when matched), the colour flower loses the
	// petal of a colour matched beside it (a hit, which leaves it its clearing score), and the charging crystal, charged out by a
	// first hit, blows up around it at the next
	[Fact]
	public void ChargeablesChangeAsTheirCodeSays()
	{
		Play.Boot(MatchGameRoot.SCENE, 14);
		SkipTutorial();
		// The range 0 to 63 takes level 14's board as 8x8.
		ElementColorChanging[] changing = Enumerable.Range(0, 64).Select(i => Top(i / 8, i % 8)).OfType<ElementColorChanging>().ToArray();
		// Colours are snapshotted before any move, index for index with changing.
		ElementColor[] colors = changing.Select(element => element.Color).ToArray();
		ElementColorFlower flower = (ElementColorFlower)Top(7, 0);
		Assert.Equal(6, flower.ColorPetals.Count);
		PlayNear(7, 0, () => flower.ColorPetals.Count < 6);
		Assert.Equal(5, flower.ColorPetals.Count);
		// its clearing in the turn of a petal's hit still scores
		ScoreMeter scoreMeter = Start.Get<ScoreMeter>();
		int score = scoreMeter.playerScore.Amount;
		// Scoring the flower directly adds 200.
		scoreMeter.score(flower);
		Assert.Equal(score + 200, scoreMeter.playerScore.Amount);
		// At least one colour-changing element still on the board must differ from its snapshot
		// colour.
		Assert.Contains(changing, element => Start.Get<Grid>().ContainsElement(element) && element.Color != colors[System.Array.IndexOf(changing, element)]);

		Give(BoosterType.HUMMER, 2);
		IElement crystal = Find(ElementType.CHARGING_CRYSTAL);
		Assert.Equal(1, ((IElementResistible)crystal).GetCharge());
		Use(BoosterType.HUMMER, crystal.RC.row, crystal.RC.column);
		// At zero charge the crystal stays; only the next hit sets it off.
		Assert.Equal(0, ((IElementResistible)crystal).GetCharge());
		Assert.True(Start.Get<Grid>().ContainsElement(crystal));
		Use(BoosterType.HUMMER, crystal.RC.row, crystal.RC.column);
		Assert.False(Start.Get<Grid>().ContainsElement(crystal));
		Assert.True(Start.Get<Grid>().IsIdle());
	}

	// level 12's charging flower fills by one after each move that does not hit it, up to two; each hit takes one, and a hit
	// at none clears it and counts for its goal
	[Fact]
	public void AChargingFlowerFillsAfterEachMoveThatSparesIt()
	{
		Play.Boot(MatchGameRoot.SCENE, 12);
		SkipTutorial();
		Assert.Equal(0, Charge(7, 0));
		// Top-first swaps keep away from the flower at (7,0), so each move spares it. The charge
		// goes 0, 1, 2 and then stays at 2.
		Start.Do(AnySwap(true));
		Assert.Equal(1, Charge(7, 0));
		Start.Do(AnySwap(true));
		Assert.Equal(2, Charge(7, 0));
		Start.Do(AnySwap(true));
		Assert.Equal(2, Charge(7, 0));
		// Three hammers: two take the charge from 2 to 0, and the third clears the flower.
		Give(BoosterType.HUMMER, 3);
		Use(BoosterType.HUMMER, 7, 0);
		Assert.Equal(1, Charge(7, 0));
		Use(BoosterType.HUMMER, 7, 0);
		Use(BoosterType.HUMMER, 7, 0);
		// A simple element falls into the cleared cell.
		Assert.Equal(ElementType.SIMPLE, Top(7, 0).Type);
		Assert.Equal(1, Goal(ElementType.BLOCKER_CHARGING_FLOWER));
	}

	// level 104's turtle takes no hammer and outlives a brush through its column; with the cells below it cleared it falls to
	// the bottom row, leaves the board and counts for its goal
	[Fact]
	public void ASinkerLeavesTheBoardOnlyAtTheBottom()
	{
		Play.Boot(MatchGameRoot.SCENE, 104);
		SkipTutorial();
		IElement turtle = Top(0, 2);
		Assert.Equal(ElementType.SINKER_TURTLE, turtle.Type);
		Give(BoosterType.HUMMER, 1);
		Use(BoosterType.HUMMER, 0, 2);
		// The hammer leaves the very same turtle in place, and the stock stays at 1.
		Assert.Same(turtle, Top(0, 2));
		Assert.Equal(1, Start.Get<HandBoosterAssets>().Get(BoosterType.HUMMER).Amount);
		Start.Do("click HandBoosterAssetView.OnSelect HUMMER");

		Give(BoosterType.BRUSH, 1);
		Use(BoosterType.BRUSH, 7, 2);
		Assert.False(Start.Get<Grid>().ContainsElement(turtle));
		Assert.Equal(1, Goal(ElementType.SINKER_TURTLE));
		// The snail's column 8 means this board has at least nine columns.
		Assert.Equal(8, Find(ElementType.SINKER_SNAIL).RC.column);
		Assert.True(Start.Get<Grid>().IsIdle());
	}
}
