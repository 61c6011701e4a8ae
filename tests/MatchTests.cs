// The match scene's jobs from the start: the level start, swaps, a win and a loss.
using System.Linq;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// Right and down only; Lines walks each direction both ways.
	/// </summary>
	private static readonly int[][] Neighbours = { new[] { 0, 1 }, new[] { 1, 0 } };

	private static string[] Popups()
	{
		return Start.ActiveObjects(typeof(PopupView)).Select(p => p.GetType().Name).ToArray();
	}

	private static int Score()
	{
		return ((Context)Object.FindObjectOfType<ContextView>().context).injectionBinder.GetInstance<IPlayerAsset>(PlayerAssetType.SCORE).Amount;
	}

	private static GoalData Goal()
	{
		return HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.Single();
	}

	private static ElementColor? Color(Grid grid, int row, int column)
	{
		IElement element = grid.getElement(row, column, ElementLayer.TOP);
		return element != null && element.Type == ElementType.SIMPLE ? (element as IElementColorable)?.Color : null;
	}

	// Whether the cell's colour lines up three or more after the two cells swap their colours.
	private static bool Lines(Grid grid, int row, int column, (int, int) a, (int, int) b)
	{
		ElementColor? At(int r, int c) => (r, c) == a ? Color(grid, b.Item1, b.Item2) : (r, c) == b ? Color(grid, a.Item1, a.Item2) : Color(grid, r, c);
		ElementColor? color = At(row, column);
		foreach (int[] d in Neighbours)
		{
			int count = 1;
			// count starts at 1 for the cell itself. With two equal cells to the right and none to
			// the left, count reaches 3.
			for (int k = 1; color != null && At(row + d[0] * k, column + d[1] * k) == color; k++) count++;
			for (int k = 1; color != null && At(row - d[0] * k, column - d[1] * k) == color; k++) count++;
			if (count >= 3) return true;
		}
		return false;
	}

	// Two neighbouring simple elements of other colours whose swap makes a match (or makes none).
	private static string FindSwap(bool match)
	{
		Grid grid = Start.Get<Grid>();
		for (int row = 0; row < grid.RowCount; row++)
		{
			for (int column = 0; column < grid.ColumnCount; column++)
			{
				foreach (int[] d in Neighbours)
				{
					(int, int) a = (row, column), b = (row + d[0], column + d[1]);
					if (Color(grid, row, column) == null || Color(grid, b.Item1, b.Item2) == null || Color(grid, row, column) == Color(grid, b.Item1, b.Item2))
					{
						continue;
					}
					// match picks a swap that makes a line (true) or one that makes none (false).
					if ((Lines(grid, a.Item1, a.Item2, a, b) || Lines(grid, b.Item1, b.Item2, a, b)) == match)
					{
						return string.Format("swap {0} {1} {2} {3}", a.Item1, a.Item2, b.Item1, b.Item2);
					}
				}
			}
		}
		return null;
	}

	// Matching swaps until a popup opens.
	private static void PlayUntilPopup()
	{
		// Capped at 30 swaps in case no popup ever opens.
		for (int i = 0; i < 30 && Popups().Length == 0; i++)
		{
			Start.Do(FindSwap(true));
		}
	}

	// level 1 starts from its data file: a full 7x7 board, 20 moves, 12 yellow to collect, and its first tutorial shown
	[Fact]
	public void LevelStartsFromItsDataFile()
	{
		Play.Boot(MatchGameRoot.SCENE, 1);
		Grid grid = Start.Get<Grid>();
		Assert.Equal(7, grid.RowCount);
		Assert.Equal(7, grid.ColumnCount);
		Assert.All(Enumerable.Range(0, 49), i => Assert.NotNull(Color(grid, i / 7, i % 7)));
		Assert.Equal(20, (int)Start.Get<Player>().Moves);
		Assert.Equal(0, Score());
		Assert.Equal(new GoalDescriptor(ElementType.SIMPLE, (int)ElementColor.YELLOW), Goal().descriptor);
		Assert.Equal(12, Goal().plan);
		Assert.True(Object.FindObjectOfType<TutorialShroudGrid>().gameObject.activeSelf);
		Assert.Empty(Popups());
	}

	// the tutorial's swap lines up four yellow: they are cleared and counted, a move is spent, a booster is made and the board refills
	[Fact]
	public void SwapThatMatchesClearsScoresAndRefills()
	{
		Play.Boot(MatchGameRoot.SCENE, 1);
		Start.Do("swap 4 3 3 3");
		Grid grid = Start.Get<Grid>();
		// The tutorial swap spends one of the 20 moves.
		Assert.Equal(19, (int)Start.Get<Player>().Moves);
		Assert.True(Score() > 0);
		Assert.True(Goal().fact >= 4);
		Assert.All(Enumerable.Range(0, 49), i => Assert.NotNull(grid.getElement(i / 7, i % 7, ElementLayer.TOP)));
		// Four in a line leave a booster on the board.
		Assert.Contains(Enumerable.Range(0, 49), i => grid.getElement(i / 7, i % 7, ElementLayer.TOP) is IBoostable);
	}

	// a swap that makes no match goes back and costs nothing
	[Fact]
	public void SwapThatMakesNoMatchGoesBack()
	{
		Play.Boot(MatchGameRoot.SCENE, 1);
		Start.Do("swap 4 3 3 3");
		Grid grid = Start.Get<Grid>();
		int moves = (int)Start.Get<Player>().Moves;
		int score = Score();
		string swap = FindSwap(false);
		// The four numbers after "swap" give the two cells.
		int[] cells = swap.Split(' ').Skip(1).Select(int.Parse).ToArray();
		IElement first = grid.getElement(cells[0], cells[1], ElementLayer.TOP);
		IElement second = grid.getElement(cells[2], cells[3], ElementLayer.TOP);
		Start.Do(swap);
		// The same instances are back in their cells.
		Assert.Same(first, grid.getElement(cells[0], cells[1], ElementLayer.TOP));
		Assert.Same(second, grid.getElement(cells[2], cells[3], ElementLayer.TOP));
		Assert.Equal(moves, (int)Start.Get<Player>().Moves);
		Assert.Equal(score, Score());
	}

	// collecting the 12 yellow wins level 1: the completed popup, its stars and coins; its button goes back to the room
	[Fact]
	public void LevelIsWonThenTheRoomCountsItsStars()
	{
		Play.Boot(MatchGameRoot.SCENE, 1);
		Start.Do("swap 4 3 3 3");
		PlayUntilPopup();
		Player player = Start.Get<Player>();
		Assert.Equal(new[] { "LevelCompletedView" }, Popups());
		Assert.True(Goal().fact >= Goal().plan);
		Assert.True(player.GetStars(LevelNumber.LEVEL1) > 0);
		Assert.True(player.Coins > 1000);
		Start.Do("click LevelCompletedView.OnNext");
		Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
		// After the return, the stars list sums to level 1's stars alone, so no other level has
		// any stars.
		Assert.Equal(player.GetStars(LevelNumber.LEVEL1), Start.Get<Player>().GetStarsList().Sum());
	}

	// level 2's 7 moves run out: 5 more moves for 30 gems, then giving up costs a life and the replay starts afresh; quit goes to the room
	[Fact]
	public void OutOfMovesAddsMovesForGemsThenReplaysForALife()
	{
		Play.Boot(MatchGameRoot.SCENE, 2);
		PlayUntilPopup();
		Player player = Start.Get<Player>();
		Assert.Equal(new[] { "OutOfMovesView" }, Popups());
		Assert.Equal(0, (int)player.Moves);
		int gems = player.Gems;
		int lives = player.Lives;

		Start.Do("click OutOfMovesView.OnAddMoves");
		Assert.Empty(Popups());
		Assert.Equal(5, (int)player.Moves);
		Assert.Equal(gems - 30, player.Gems);

		PlayUntilPopup();
		Assert.Equal(new[] { "OutOfMovesView" }, Popups());
		Start.Do("click OutOfMovesView.OnGiveUp");
		Assert.Equal(new[] { "LevelFailedView" }, Popups());
		// Giving up costs a life only once the failed popup is shown.
		Assert.Equal(lives - 1, player.Lives);

		Start.Do("click LevelFailedView.OnReplay");
		Assert.Equal(MatchGameRoot.SCENE, SceneManager.GetActiveScene().name);
		Assert.Empty(Popups());
		// The replay restores level 2's 7 moves and a goal count of 0.
		Assert.Equal(7, (int)Start.Get<Player>().Moves);
		Assert.Equal(0, Goal().fact);

		PlayUntilPopup();
		Start.Do("click OutOfMovesView.OnGiveUp");
		Start.Do("click LevelFailedView.OnQuit");
		Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
		// Two give-ups in total cost two lives.
		Assert.Equal(lives - 2, Start.Get<Player>().Lives);
	}
}
