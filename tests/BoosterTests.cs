// Boosters from the start: made by match shapes, fired by a tap or a swap, two boosters combined; the shuffle when no move is left.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BoosterTests
{
	// level 3's colours: red, blue, orange, yellow; the shapes are red on a board of the other three
	private static readonly ElementColor[] Base = { ElementColor.BLUE, ElementColor.ORANGE, ElementColor.YELLOW };

	private static Grid Grid()
	{
		return Start.Get<Grid>();
	}

	private static IElement At(int row, int column)
	{
		return Grid().getElement(row, column, ElementLayer.TOP);
	}

	private static BoosterType? Booster(int row, int column)
	{
		// Null for an empty cell and for an element that cannot carry a booster.
		return (At(row, column) as IBoostable)?.BoosterType;
	}

	/// <summary>
	/// Row by row, top layer only, empty cells skipped. Lazy: each enumeration reads the board as
	/// it is then, so a before-snapshot must be taken with ToList or ToDictionary.
	/// </summary>
	private static IEnumerable<IElement> Elements()
	{
		Grid grid = Grid();
		for (int row = 0; row < grid.RowCount; row++)
		{
			for (int column = 0; column < grid.ColumnCount; column++)
			{
				IElement element = At(row, column);
				if (element != null)
				{
					yield return element;
				}
			}
		}
	}

	private static int Count(BoosterType type)
	{
		return Elements().Count(e => (e as IBoostable)?.BoosterType == type);
	}

	// (elements go back to their pool when cleared: a token names an element once)
	private static bool OnGrid(Token token)
	{
		return Elements().Any(e => e.Token == token);
	}

	// Recolours the simple elements through the game's model (the view is told of each change), as color(row, column) says.
	private static void Paint(Func<int, int, ElementColor> color)
	{
		foreach (IElement element in Elements().Where(e => e.Type == ElementType.SIMPLE).ToList())
		{
			((IElementColorable)element).Color = color(element.RC.row, element.RC.column);
			element.CompleteChange();
		}
	}

	// The shape's cells ('R') in red on a board where no three line up (colour by row + column, of three).
	private static void PaintShape(params string[] rows)
	{
		// Outside the shape, colours cycle blue, orange, yellow along each row and column. For
		// example (2,3) gets Base[5 % 3], yellow, so no two neighbours match.
		Paint((row, column) => row < rows.Length && column < rows[row].Length && rows[row][column] == 'R'
			? ElementColor.RED : Base[(row + column) % 3]);
	}

	private static void NoExceptionLogged()
	{
		// Reads the log, so an exception the game logged instead of raising still fails the test.
		Assert.DoesNotContain(UnityEngine.Engine.Log, line => line.Contains("Exception"));
	}

	private static int Goal(ElementColor color)
	{
		// Throws unless exactly one goal has this colour.
		return HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.Single(g => g.descriptor.elementColor == (int)color).fact;
	}

	// A swap lines up four, five, an L, a T or a square of red: the match makes the booster of that shape where the moved element lands
	[Fact]
	public void MatchShapesMakeBoosters()
	{
		(string swap, BoosterType booster, int row, int column, string[] shape)[] cases =
		{
			// four in a row: a stripe across the columns
			("swap 1 3 2 3", BoosterType.STRIPE_VERTICAL, 2, 3, new[] { "", "...R", ".RR.R" }),
			// four in a column: a stripe across the rows
			("swap 3 1 3 2", BoosterType.STRIPE_HORIZONTAL, 4, 2, new[] { "", "..R", "..R", ".R", "..R" }),
			// five in a row: super colour, of the matched colour
			("swap 1 3 2 3", BoosterType.SUPER_COLOR, 2, 3, new[] { "", "...R", ".RR.RR" }),
			// L: a square bomb
			("swap 5 1 4 1", BoosterType.SQUARE, 4, 1, new[] { "", "", ".R", ".R", "..RR", ".R" }),
			// T: a square bomb
			("swap 1 2 2 2", BoosterType.SQUARE, 4, 2, new[] { "", "..R", ".R.R", "..R", "..R" }),
			// two by two: a flyer
			("swap 3 4 3 3", BoosterType.FLYER, 3, 3, new[] { "", "", "..RR", "..R.R" }),
		};
		foreach (var c in cases)
		{
			// Booted afresh so one case's clears and spent move do not carry into the next.
			Play.Boot(MatchGameRoot.SCENE, 3);
			PaintShape(c.shape);
			// The painted board must hold no match of its own, or the swap would not be what made
			// the booster.
			Assert.False(Grid().hasInstantMatches());
			// Counted first, since level 3 already holds boosters (a vertical stripe at (6,1)).
			int before = Count(c.booster);
			// First case: the red at (1,3) moves down into row 2's gap at (2,3), so columns 1 to 4
			// of row 2 are red.
			Start.Do(c.swap);
			// 17 after one move and 16 after two: level 3 starts with 18.
			Assert.Equal(17, (int)Start.Get<Player>().Moves);
			Assert.Equal(before + 1, Count(c.booster));
			Assert.Equal(c.booster, Booster(c.row, c.column));
			if (c.booster == BoosterType.SUPER_COLOR)
			{
				Assert.Equal(ElementColor.RED, ((IElementColorable)At(c.row, c.column)).Color);
			}
			NoExceptionLogged();
		}
	}

	// a row of three and a column of three meeting at the row's last cell are an L; a column whose middle meets the row's last
	// cell is a T (the finder's shape for the match at the named cell)
	[Fact]
	public void MatchFinderTellsAnLFromAT()
	{
		(MatchShape shape, int row, int column, string[] rows)[] cases =
		{
			(MatchShape.L, 2, 2, new[] { "", "", "RRR", "..R", "..R" }),
			(MatchShape.T, 2, 2, new[] { "", "..R", "RRR", "..R" }),
		};
		foreach (var c in cases)
		{
			Play.Boot(MatchGameRoot.SCENE, 3);
			PaintShape(c.rows);
			// Both cases ask about the row's last cell (2,2). Only where the column meets it
			// differs.
			Assert.Equal(c.shape, Start.Get<ElementMatchesFinder>().Find(At(c.row, c.column)).Shape);
		}
	}

	// a tap fires a booster where it stands, a swap where it lands: the vertical stripe clears its column, the horizontal one its row
	[Fact]
	public void BoostersFireByTapAndBySwap()
	{
		Play.Boot(MatchGameRoot.SCENE, 3);
		// Checked by token, not by cell, since the cleared cells may hold new elements afterwards.
		List<Token> column = Enumerable.Range(0, 7).Select(row => At(row, 1).Token).ToList();
		Assert.Equal(BoosterType.STRIPE_VERTICAL, Booster(6, 1));
		Start.Do("tap 6 1");
		Assert.DoesNotContain(column, OnGrid);
		// A tap costs a move as a swap does.
		Assert.Equal(17, (int)Start.Get<Player>().Moves);

		Assert.Equal(BoosterType.STRIPE_HORIZONTAL, Booster(6, 5));
		Token partner = At(5, 5).Token;
		// Row 5 without the partner at (5,5), plus the stripe itself. The stripe lands at (5,5)
		// and clears row 5, while the partner moves to (6,5) and survives.
		List<Token> row = Enumerable.Range(0, 7).Where(c => c != 5).Select(c => At(5, c).Token).Append(At(6, 5).Token).ToList();
		Start.Do("swap 6 5 5 5");
		Assert.DoesNotContain(row, OnGrid);
		Assert.True(OnGrid(partner));
		Assert.Equal(16, (int)Start.Get<Player>().Moves);
		NoExceptionLogged();
	}

	// a super colour fired with a stripe beside it, by a swap or by a tap on either: every element of its colour becomes a stripe
	// and fires, far more than its colour alone; the two boosters go and the combo costs one move
	[Fact]
	public void TwoBoostersCombine()
	{
		foreach (string action in new[] { "swap 3 5 3 6", "tap 3 6" })
		{
			Play.Boot(MatchGameRoot.SCENE, 3);
			// four orange in column 5 make a horizontal stripe that falls beside the yellow super colour
			Start.Do("swap 2 5 2 6");
			Assert.Equal(BoosterType.STRIPE_HORIZONTAL, Booster(3, 5));
			Assert.Equal(BoosterType.SUPER_COLOR, Booster(3, 6));
			List<Token> boosters = new List<Token> { At(3, 5).Token, At(3, 6).Token };
			List<Token> yellow = Elements().Where(e => e.Type == ElementType.SIMPLE && ((IElementColorable)e).Color == ElementColor.YELLOW).Select(e => e.Token).ToList();
			int red = Goal(ElementColor.RED);
			Start.Do(action);
			Assert.DoesNotContain(boosters, OnGrid);
			Assert.DoesNotContain(yellow, OnGrid);
			// Red counts although the super colour took yellow: the stripes made from yellows
			// clear other colours in their lines.
			Assert.True(Goal(ElementColor.RED) - red >= 5, action);
			// Setup swap plus the combo: 18 - 2 = 16.
			Assert.Equal(16, (int)Start.Get<Player>().Moves);
			NoExceptionLogged();
		}
	}

	// a square bomb beside a diagonals booster, placed through the game's model on level 4: a tap fires the two as a sun,
	// the three by three around the tapped one (level 4's nine jellies) and its four diagonals
	[Fact]
	public void SquareAndDiagonalsFireAsASun()
	{
		Play.Boot(MatchGameRoot.SCENE, 4);
		ElementCreator creator = Start.Get<ElementCreator>();
		ElementReplaceCommand replace = Start.Get<ElementReplaceCommand>();
		replace.setReplacement(At(3, 3), creator.createBooster(BoosterType.DIAGONALS));
		replace.setReplacement(At(3, 4), creator.createBooster(BoosterType.SQUARE));
		replace.Execute();
		// Runs a second of game time so the replaced elements are on the board before tokens are
		// read.
		Start.Run(1f);
		// On a diagonal through (3,3) or within one cell of it. For example (5,1): |5-3| = |1-3| =
		// 2.
		List<Token> sun = Elements().Where(e => Math.Abs(e.RC.row - 3) == Math.Abs(e.RC.column - 3) || Math.Max(Math.Abs(e.RC.row - 3), Math.Abs(e.RC.column - 3)) <= 1)
			.Select(e => e.Token).Append(At(3, 4).Token).ToList();
		Start.Do("tap 3 3");
		Assert.DoesNotContain(sun, OnGrid);
		Assert.Equal(9, HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.Single().fact);
		NoExceptionLogged();
	}

	// level 4's colours laid so that no swap lines up three (blue orange / purple green): a refused swap leaves no move,
	// and the board is shuffled into one with a move and no match, its colours kept; no move spent, no popup
	[Fact]
	public void NoMoveLeftShufflesTheBoard()
	{
		Play.Boot(MatchGameRoot.SCENE, 4);
		// Row 0 reads blue orange blue orange, row 1 purple green purple green, so any 2x2 holds
		// four colours.
		Paint((row, column) => row % 2 == 0
			? (column % 2 == 0 ? ElementColor.BLUE : ElementColor.ORANGE)
			: (column % 2 == 0 ? ElementColor.PURPLE : ElementColor.GREEN));
		Assert.False(Grid().randomCandidateMatches().Success);
		// Cell and colour of every element, by token, to compare after the shuffle.
		Dictionary<Token, (CellRC, ElementColor)> before = Elements().ToDictionary(e => e.Token, e => (e.RC, (e as IElementColorable)?.Color ?? ElementColor.NONE));

		// This swap lines up nothing, so it is refused; the shuffle follows from the lack of
		// moves.
		Start.Do("swap 1 1 1 2");
		Assert.True(Grid().randomCandidateMatches().Success);
		Assert.False(Grid().hasInstantMatches());
		// The same colours before and after, in any order: the shuffle moves elements and does not
		// recolour them.
		Assert.Equal(before.Values.Select(v => v.Item2).OrderBy(c => c), Elements().Select(e => (e as IElementColorable)?.Color ?? ElementColor.NONE).OrderBy(c => c));
		Assert.Contains(Elements(), e => !before[e.Token].Item1.Equals(e.RC));
		// Level 4 starts with 20; neither a refused swap nor a shuffle costs a move.
		Assert.Equal(20, (int)Start.Get<Player>().Moves);
		Assert.Empty(Start.ActiveObjects(typeof(PopupView)));
		NoExceptionLogged();
	}

	// the same board with a blue at (1,1): four swaps line up three blues. The move finder draws at random, and finds one every
	// time (its loop over the directions saw them reordered under it and missed moves); a refused swap elsewhere shuffles nothing
	[Fact]
	public void ABoardWithAMoveIsNotShuffled()
	{
		Play.Boot(MatchGameRoot.SCENE, 4);
		Paint((row, column) => row == 1 && column == 1 ? ElementColor.BLUE : row % 2 == 0
			? (column % 2 == 0 ? ElementColor.BLUE : ElementColor.ORANGE)
			: (column % 2 == 0 ? ElementColor.PURPLE : ElementColor.GREEN));
		// Asked 100 times because the finder draws at random, so one success could be luck.
		Assert.All(Enumerable.Range(0, 100), i => Assert.True(Grid().randomCandidateMatches().Success));
		Dictionary<Token, CellRC> before = Elements().ToDictionary(e => e.Token, e => e.RC);
		// A refused swap away from the blue at (1,1); every token must keep its cell.
		Start.Do("swap 5 5 5 6");
		Assert.Equal(before, Elements().ToDictionary(e => e.Token, e => e.RC));
		Assert.Equal(20, (int)Start.Get<Player>().Moves);
		NoExceptionLogged();
	}

	// when no shuffle can make a move (stones everywhere but two elements) the level is lost: its popup costs a life and replays the level
	[Fact]
	public void NoShufflePossibleEndsTheLevel()
	{
		Play.Boot(MatchGameRoot.SCENE, 4);
		int lives = Start.Get<Player>().Lives;
		ElementCreator creator = Start.Get<ElementCreator>();
		ElementReplaceCommand replace = Start.Get<ElementReplaceCommand>();
		// Skip(2): the first two simple elements, row by row, stay; every other one becomes a
		// stone.
		foreach (IElement element in Elements().Where(e => e.Type == ElementType.SIMPLE).Skip(2).ToList())
		{
			replace.setReplacement(element, creator.createStone());
		}
		replace.Execute();
		Start.Run(Start.SETTLE_SECONDS);
		Assert.Equal(2, Elements().Count(e => e.Type == ElementType.SIMPLE));
		Assert.Equal("NO_MORE_AVAILABLE_SHUFFLES", ((UnityEngine.Component)Start.ActiveObjects(typeof(PopupView)).Single()).gameObject.name);
		Assert.Equal(20, (int)Start.Get<Player>().Moves);
		// The life goes when the popup appears, before any button is pressed.
		Assert.Equal(lives - 1, Start.Get<Player>().Lives);

		Start.Do("click LevelFailedView.OnReplay");
		Assert.Empty(Start.ActiveObjects(typeof(PopupView)));
		Assert.Equal(20, (int)Start.Get<Player>().Moves);
		// Replay rebuilds level 4 without the stones the test placed.
		Assert.DoesNotContain(Elements(), e => e.Type == ElementType.BLOCKER_STONE);
		NoExceptionLogged();
	}
}
