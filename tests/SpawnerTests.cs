// The spawners, spreaders and collectables from the start: each on the board of a shipped level, its mechanic after a move, its goal.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SpawnerTests
{
	private static ElementColor? Colour(Grid grid, int row, int column)
	{
		// Null for a missing cell, an empty top layer, a non-SIMPLE element or an element with no
		// colour.
		IElement element = grid.hasCell(row, column) ? grid.getElement(row, column, ElementLayer.TOP) : null;
		return element != null && element.Type == ElementType.SIMPLE ? (element as IElementColorable)?.Color : null;
	}

	// The cells that line up three or more of a colour once the two cells swap.
	private static List<(int, int)> Matched(Grid grid, (int, int) a, (int, int) b)
	{
		// Reads the board as though a and b had already swapped, without moving anything.
		ElementColor? At(int r, int c) => (r, c) == a ? Colour(grid, b.Item1, b.Item2) : (r, c) == b ? Colour(grid, a.Item1, a.Item2) : Colour(grid, r, c);
		List<(int, int)> cells = new List<(int, int)>();
		foreach ((int, int) start in new[] { a, b })
		{
			ElementColor? colour = At(start.Item1, start.Item2);
			foreach ((int, int) d in new[] { (0, 1), (1, 0) })
			{
				List<(int, int)> line = new List<(int, int)> { start };
				// A null colour stops both runs, so empty cells and special elements never match.
				for (int k = 1; colour != null && At(start.Item1 + d.Item1 * k, start.Item2 + d.Item2 * k) == colour; k++) line.Add((start.Item1 + d.Item1 * k, start.Item2 + d.Item2 * k));
				for (int k = 1; colour != null && At(start.Item1 - d.Item1 * k, start.Item2 - d.Item2 * k) == colour; k++) line.Add((start.Item1 - d.Item1 * k, start.Item2 - d.Item2 * k));
				// A cell can be added more than once (from both starts or both directions);
				// callers use only emptiness and distance.
				if (line.Count >= 3) cells.AddRange(line);
			}
		}
		return cells;
	}

	// The matching swap whose matched cells come nearest to a cell that the target picks (next to it first).
	private static string SwapNear(Func<int, int, bool> target)
	{
		Grid grid = Start.Get<Grid>();
		List<(int, int)> targets = new List<(int, int)>();
		for (int row = 0; row < grid.RowCount; row++)
			for (int column = 0; column < grid.ColumnCount; column++)
				if (target(row, column)) targets.Add((row, column));
		string best = null;
		int bestDistance = int.MaxValue;
		for (int row = 0; row < grid.RowCount; row++)
		{
			for (int column = 0; column < grid.ColumnCount; column++)
			{
				foreach ((int, int) d in new[] { (0, 1), (1, 0) })
				{
					(int, int) a = (row, column), b = (row + d.Item1, column + d.Item2);
					// Only swaps of two simple elements count; b lies off the board on the last
					// row or column, and Colour then gives null.
					List<(int, int)> cells = Colour(grid, a.Item1, a.Item2) == null || Colour(grid, b.Item1, b.Item2) == null ? null : Matched(grid, a, b);
					if (cells == null || cells.Count == 0) continue;
					// Manhattan distance; 99 when nothing is targeted, so any match still beats
					// none.
					int distance = cells.SelectMany(c => targets.Select(t => Math.Abs(c.Item1 - t.Item1) + Math.Abs(c.Item2 - t.Item2))).DefaultIfEmpty(99).Min();
					// A strict less-than keeps the first swap found in row-then-column order on
					// ties.
					if (distance < bestDistance)
					{
						bestDistance = distance;
						best = string.Format("swap {0} {1} {2} {3}", a.Item1, a.Item2, b.Item1, b.Item2);
					}
				}
			}
		}
		// Null when no swap on the board makes a match.
		return best;
	}

	private static bool Is(int row, int column, ElementType type, ElementLayer layer = ElementLayer.TOP)
	{
		Grid grid = Start.Get<Grid>();
		// Cells off the board count as false.
		return grid.hasCell(row, column) && grid.getElement(row, column, layer)?.Type == type;
	}

	private static GoalData Goal(ElementType type)
	{
		return HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.First(goal => goal.descriptor.elementType == type);
	}

	private static IElement Top(int row, int column)
	{
		return Start.Get<Grid>().getElement(row, column, ElementLayer.TOP);
	}

	private static IElement Under(int row, int column)
	{
		return Start.Get<Grid>().getElement(row, column, ElementLayer.SUBSTATE);
	}

	private static int Charge(int row, int column)
	{
		// Throws when the top element cannot be cast to IElementResistible.
		return ((IElementResistible)Top(row, column)).GetCharge();
	}

	// The cells that hold an element of the type, on either layer.
	private static List<(int, int)> Cells(ElementType type)
	{
		Grid grid = Start.Get<Grid>();
		List<(int, int)> cells = new List<(int, int)>();
		for (int row = 0; row < grid.RowCount; row++)
			for (int column = 0; column < grid.ColumnCount; column++)
				if (Is(row, column, type) || Is(row, column, type, ElementLayer.SUBSTATE)) cells.Add((row, column));
		return cells;
	}

	// The cells left empty after the move.
	private static List<(int, int)> Holes()
	{
		Grid grid = Start.Get<Grid>();
		List<(int, int)> cells = new List<(int, int)>();
		for (int row = 0; row < grid.RowCount; row++)
			for (int column = 0; column < grid.ColumnCount; column++)
				if (grid.hasCell(row, column) && grid[row, column] != null && Top(row, column) == null) cells.Add((row, column));
		return cells;
	}

	private static void SkipTutorial()
	{
		// At most four taps, stopping as soon as the tutorial's shroud is gone.
		for (int i = 0; i < 4 && UnityEngine.Object.FindObjectOfType<TutorialShroudGrid>() != null; i++)
		{
			Start.Do("tap 0 0");
		}
	}

	// The player's hammers: bought before the level, picked from the bar and brought down on a cell.
	private static void Hammer(int row, int column)
	{
		Player player = Start.Get<Player>();
		// Tops up only when no hammers remain, so earlier purchases are used first.
		if ((Start.Get<HandBoosterAssets>().Get(BoosterType.HUMMER)?.Amount ?? 0) == 0)
		{
			player.IncreaseBoosterAsset(BoosterType.HUMMER, 3);
		}
		Start.Do("click HandBoosterAssetView.OnSelect HUMMER");
		Start.Do(string.Format("tap {0} {1}", row, column));
	}

	// Checks the level played before (if any) logged no exception, then starts the next.
	private static void Boot(int level, bool first = false)
	{
		if (!first)
		{
			// The first level of a test has nothing played before it to check.
			Assert.Empty(Exceptions());
		}
		Play.Boot(MatchGameRoot.SCENE, level);
		SkipTutorial();
	}

	private static string[] Exceptions()
	{
		return UnityEngine.Engine.Log.Where(line => line.Contains("Exception")).ToArray();
	}

	// level 30's carpet, spider and planks, 104's ice generator, nest and egg, 120's clams, pearl, cactus and its flower and the
	// geyser, 52's kakapo and feathers and 12's bee stand on their boards at the start; a carpet spreads under a match on it, a clam
	// hit spreads pearls, the bee hit leaves honey, a cleared feather raises the kakapo a cell and the board refills
	[Fact]
	public void SpawnersAndSpreadersStartOnTheirLevelsAndRunAfterTheMove()
	{
		Play.Boot(MatchGameRoot.SCENE, 30);
		Assert.Equal(new[] { (3, 1), (3, 2) }, Cells(ElementType.SPREADING_GRASS));
		Assert.Equal(ElementType.SPIDER, Top(0, 2).Type);
		Assert.Equal(new[] { (7, 3), (7, 4) }, Cells(ElementType.SPIDER_PLANK));
		Assert.True(((ElementSpiderPlank)Top(7, 3)).ContainsSpider());
		Start.Do("swap 3 3 2 3");
		// More than the two starting cells.
		Assert.True(Cells(ElementType.SPREADING_GRASS).Count > 2);
		// The carpet goal counts every carpet cell on the board.
		Assert.Equal(Cells(ElementType.SPREADING_GRASS).Count, Goal(ElementType.SPREADING_GRASS).fact);

		Boot(104);
		Assert.Equal(ElementType.ICE_GENERATOR, Top(7, 0).Type);
		Assert.Equal(ElementType.EGG_NEST, Top(7, 4).Type);
		Assert.Equal(2, Charge(7, 4));
		Assert.Equal(ElementType.EGG, Top(2, 4).Type);

		Boot(120);
		Assert.Equal(new[] { (7, 2), (7, 4), (7, 6) }, Cells(ElementType.CLAM));
		Assert.Equal(new[] { (0, 4) }, Cells(ElementType.CLAM_PEARL));
		Assert.Equal(ElementType.CACTUS, Top(6, 0).Type);
		Assert.Equal(ElementType.CACTUS_FLOWER, Top(2, 2).Type);
		Assert.Equal(ElementType.GEYSER, Top(1, 7).Type);
		// The geyser is one element standing in two cells.
		Assert.Equal(Top(1, 7), Top(2, 6));
		Hammer(7, 2);
		// A hammered clam adds pearls beside the one at (0,4).
		Assert.True(Cells(ElementType.CLAM_PEARL).Count > 1);

		Boot(52);
		Assert.Equal(new[] { (2, 6), (3, 0) }, Cells(ElementType.KAKAPO_FEATHER));
		Assert.Equal(new[] { (7, 3) }, Cells(ElementType.KAKAPO));
		Hammer(3, 0);
		// The kakapo rises from row 7 to row 6.
		Assert.Equal(new[] { (6, 3) }, Cells(ElementType.KAKAPO));
		Assert.Empty(Holes());

		Boot(12);
		Assert.Equal(ElementType.BEE, Top(0, 4).Type);
		Token bee = Top(0, 4).Token;
		Hammer(0, 4);
		// The bee is looked up by its token, since the cell now holds honey.
		Assert.Null(Start.Get<Grid>().getElement(bee));
		Assert.Equal(ElementType.BEE_HONEY, Under(0, 4).Type);
		Assert.Empty(Exceptions());
	}

	// level 12's torches, 14's surprise boxes, 52's fruit plate, calendar and paper lanterns, 104's chests in ice and 120's
	// butterfly and firefly jar stand on their boards at the start; a hit box turns into a booster or a teddy bear, the calendar
	// with nothing on it is collected after the move, a hit plate, jar or opened chest counts for its goal, a hit lantern lights
	[Fact]
	public void CollectablesStartOnTheirLevelsAndCountForTheirGoals()
	{
		Boot(12, true);
		Assert.Equal(new[] { (3, 3), (5, 2), (5, 3), (5, 4) }, Cells(ElementType.TORCH));
		Assert.All(Cells(ElementType.TORCH), cell => Assert.Equal(ElementTorch.NO_LIGHT_CHARGE, Charge(cell.Item1, cell.Item2)));

		Boot(14);
		Assert.Equal(new[] { (5, 2), (5, 4), (5, 6) }, Cells(ElementType.SURPRISE_BOX));
		Hammer(5, 2);
		Assert.Contains(Top(5, 2).Type, new[] { ElementType.BOOSTER_STRIPE_HORIZONTAL, ElementType.BOOSTER_STRIPE_VERTICAL, ElementType.BOOSTER_SQUARE, ElementType.BLOCKER_COCOS });
		Assert.Equal(2, Cells(ElementType.SURPRISE_BOX).Count);

		Boot(52);
		Assert.Equal(new[] { (5, 4), (5, 5), (6, 4), (6, 5) }, Cells(ElementType.FRUIT_PLATE));
		Assert.Equal(new[] { (1, 1), (1, 2), (2, 1), (2, 2) }, Cells(ElementType.CALENDAR));
		Assert.Equal(new[] { (7, 0), (7, 7) }, Cells(ElementType.PAPER_LANTERN_LAMP));
		// Aims at rows 0 and 1 so the match reaches the calendar's cells in rows 1 and 2.
		Start.Do(SwapNear((row, column) => row < 2));
		Assert.Empty(Cells(ElementType.CALENDAR));
		Assert.Equal(1, Goal(ElementType.CALENDAR).fact);
		Hammer(6, 4);
		Assert.Equal(1, Goal(ElementType.FRUIT_PLATE).fact);
		// A hit at (6,4) lowers the charge read at (5,5) because one plate covers all four cells.
		Assert.Equal(ElementFruitPlate.MAX_CHARGE - 1, Charge(5, 5));
		Hammer(7, 0);
		Assert.Equal(ElementPaperLanternLamp.LIGHT_ON, Charge(7, 0));

		Boot(104);
		Assert.Equal(new[] { (6, 1), (6, 3), (6, 5), (6, 7), (6, 9) }, Cells(ElementType.ICE));
		Assert.All(Cells(ElementType.ICE), cell => Assert.Equal(ElementType.CHEST, ((IElementCageable)Top(cell.Item1, cell.Item2)).getProtegee().Type));
		Hammer(6, 1);
		// The first hit breaks the ice and leaves the chest; the second opens it.
		Assert.Equal(ElementType.CHEST, Top(6, 1).Type);
		Hammer(6, 1);
		Assert.Equal(1, Goal(ElementType.CHEST).fact);

		Boot(120);
		Assert.Equal(ElementType.BUTTERFLY, Top(3, 5).Type);
		Assert.Equal(ElementType.FIREFLY_JAR, Top(0, 0).Type);
		Hammer(0, 0);
		Assert.Equal(1, Goal(ElementType.FIREFLY).fact);
		// Nothing left moving or pending once the hits have settled.
		Assert.True(Start.Get<Grid>().IsIdle());
		Assert.Empty(Exceptions());
	}

	// level 104: a move that frees no ice lets the ice spread onto one more cell beside the ice or its generator
	[Fact]
	public void IceSpreadsAfterAMoveThatFreesNone()
	{
		Boot(104, true);
		List<(int, int)> ice = Cells(ElementType.ICE);
		// A match near row 0 stays away from the ice in rows 6 and 7, so none is freed.
		Start.Do(SwapNear((row, column) => row == 0));
		List<(int, int)> spread = Cells(ElementType.ICE).Except(ice).ToList();
		Assert.Single(spread);
		// (7,0) is the generator, so the new ice may also border it.
		Assert.Contains(ice.Append((7, 0)), cell => Math.Abs(cell.Item1 - spread[0].Item1) + Math.Abs(cell.Item2 - spread[0].Item2) == 1);
		Assert.Equal(ElementType.ICE, Top(spread[0].Item1, spread[0].Item2).Type);
		Assert.True(Start.Get<Grid>().IsIdle());
		Assert.Empty(Exceptions());
	}

	// level 12: the bee hit leaves honey in its cell, and a new bee falls in from the top while moves go on
	[Fact]
	public void BeesFallInFromTheTop()
	{
		Boot(12, true);
		Token bee = Top(0, 4).Token;
		Hammer(0, 4);
		Assert.Null(Start.Get<Grid>().getElement(bee));
		// Swaps near row 5 until a bee appears, or until no matching swap is left.
		for (string swap = SwapNear((row, column) => row == 5); swap != null && Cells(ElementType.BEE).Count == 0; swap = SwapNear((row, column) => row == 5))
		{
			Start.Do(swap);
		}
		Assert.Single(Cells(ElementType.BEE));
		Assert.Empty(Exceptions());
	}

	// level 12: once the fourth torch is lit the four leave the board together and their goal is met; level 104: the egg
	// that reaches its nest fills it and the full nest leaves for its goal
	[Fact]
	public void CollectionsReachTheirGoals()
	{
		Boot(12, true);
		foreach ((int, int) torch in Cells(ElementType.TORCH).Take(3))
		{
			Hammer(torch.Item1, torch.Item2);
		}
		// Three torches lit while the goal stays 0, since the torches only leave together.
		Assert.Equal(3, Cells(ElementType.TORCH).Count(cell => Charge(cell.Item1, cell.Item2) == ElementTorch.LIT_CHARGE));
		Assert.Equal(0, Goal(ElementType.TORCH).fact);
		// The one torch Take(3) did not hammer.
		Hammer(5, 4);
		Assert.Empty(Cells(ElementType.TORCH));
		Assert.Equal(4, Goal(ElementType.TORCH).fact);
		Assert.Equal(Goal(ElementType.TORCH).plan, Goal(ElementType.TORCH).fact);

		Boot(104);
		// (ice that spreads under the egg's column takes a hammer of its own)
		for (int i = 0; i < 6 && Cells(ElementType.EGG).Count == 1 && Cells(ElementType.EGG)[0].Item1 < 6; i++)
		{
			Hammer(Cells(ElementType.EGG)[0].Item1 + 1, 4);
		}
		Assert.Empty(Cells(ElementType.EGG));
		Assert.Empty(Cells(ElementType.EGG_NEST));
		Assert.Equal(1, Goal(ElementType.EGG_NEST).fact);
		Assert.True(Start.Get<Grid>().IsIdle());
		Assert.Empty(Exceptions());
	}
}
