/*
 * Resolves booster activations on the match grid: activate picks a handler by the booster's type,
 * and when the activator is itself a live booster the pair becomes a larger pattern (cross,
 * asterisk, bold cross, sun, 5x5 block) or is handed over to the activator. Each pattern gathers
 * cell coordinates with the Get*Cells helpers, then HitElements marks passive top elements active,
 * spreads grass, clears both boosters and hits the targets, while the view plays stripe or bomb
 * effects, some of which run the hit in their callback. Flyers clear themselves, hit their
 * neighbours and fly to randomly chosen targets, sharing the exceptCells field so that flyers
 * launched meanwhile pick other cells first.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Booster command.
/// </summary>
public class BoosterCommand : MatchGameCommand {

	[Inject] public ScoreMeter scoreMeter { get; set; }
	[Inject] public ElementCreator elementCreator { get; set; }

	[Inject] public ElementActivityList elementActivityList { get; set; }

	/// <summary>
	/// Spreading-grass level goal, looked up once per command instance in StartFlyer and set to
	/// null once nothing of it remains; while non-null, FindFlyerTargets treats cells without a
	/// SUBSTATE element as goal targets.
	/// </summary>
	private LevelGoal spreadingGrassGoal;
	/// <summary>
	/// Set after the first lookup so a null result is not looked up again; it stays true after
	/// spreadingGrassGoal is dropped, so the goal is never fetched a second time.
	/// </summary>
	private bool spreadingGrassGoalIsFetched;
	/// <summary>
	/// Cells already picked as flyer targets and not yet hit; FindFlyerTargets adds to it and the
	/// hit callback in StartFlyer removes each cell when its flyer arrives.
	/// </summary>
	private CellRCList exceptCells = new CellRCList(10);

	/// <summary>
	/// Activate booster of required type.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="rc">Rc.</param>
	public virtual void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
	{
		// Types without a case, such as SUPER_COLOR, do nothing in this method; rc only serves as
		// a fallback epicenter for the stripe, diagonal and square cases, and the flyer case
		// ignores it.
		switch (booster.BoosterType) {
			case BoosterType.STRIPE_VERTICAL: 
				ActivateStripeVertical(booster, activator, rc);
				break;
			case BoosterType.STRIPE_HORIZONTAL: 
				ActivateStripeHorizontal(booster, activator, rc);
				break;
			case BoosterType.DIAGONALS: 
				ActivateDiagonalsBooster(booster, activator, rc);
				break;
			case BoosterType.SQUARE: 
				ActivateSquareBooster(booster, activator, rc);
				break;
			case BoosterType.FLYER: 
				ActivateFlyerBooster(booster, activator);
				break;
		}
	}

	/// <summary>
	/// Picks the effect centre by priority: the booster's own cell if it is an element on the grid,
	/// else the activator's cell if on the grid, else defaultEpicenter unless it is null or
	/// Undefined, else CellRC.Undefined. For example a booster that is not an IElement, with no
	/// activator and rc (3,4), yields (3,4).
	/// </summary>
	protected CellRC getEpicenter(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
	{
		IElement boosterElement = booster as IElement;
		if (boosterElement != null && grid.hasCell(boosterElement.RC)) {
			return boosterElement.RC;
		}

		if (activator != null && grid.hasCell(activator.RC)) {
			return activator.RC;
		}

		if (defaultEpicenter!=null && defaultEpicenter != CellRC.Undefined){
			return (CellRC)defaultEpicenter;
		}
		return CellRC.Undefined;
	}


	/// <summary>
	/// Activates stripe vertical booster.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="defaultEpicenter">Default epicenter.</param>
	private void ActivateStripeVertical(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
	{
		// A live booster as activator turns this into a combination handled by
		// ActivateStripeByBooster; otherwise only the epicenter's column is hit.
		IBoostable activatorBooster = AssertBooster(activator);
		if (activatorBooster != null)
			ActivateStripeByBooster(booster, activator);
		else {
			CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
			HitColumn(booster, epicenter);
		}
	}

	/// <summary>
	/// Activates stripe horizontal booster.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="defaultEpicenter">Default epicenter.</param>
	private void ActivateStripeHorizontal(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
	{
		IBoostable activatorBooster = AssertBooster(activator);
		if (activatorBooster != null)
			ActivateStripeByBooster(booster, activator);
		else {
			CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
			// Without a booster activator only the full row through the epicenter is hit.
			HitRow(booster, epicenter);
		}
	}

	/// <summary>
	/// Checks what booster is activator to activate corresponding booster.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	private void ActivateStripeByBooster(IBoostable booster, IElement activator)
	{
		IBoostable activatorBooster = AssertBooster(activator);
		if (activatorBooster != null)
		{
			CellRC epicenter = getEpicenter(booster, activator);

			// Stripe combinations: stripe+stripe hits a cross, +diagonals an asterisk, +square a
			// bold cross; a super-color activator activates itself with this stripe, and a flyer
			// activator launches with this stripe riding along. The activator is passed first, so
			// it acts as the hitting booster.
			switch (activatorBooster.BoosterType)
			{
				case BoosterType.STRIPE_HORIZONTAL:
				case BoosterType.STRIPE_VERTICAL:
					HitCross(activatorBooster, booster, epicenter);
					break;
				case BoosterType.DIAGONALS:
					HitAsterisk(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SQUARE:
					HitBoldCross(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SUPER_COLOR:
					activatorBooster.activate(booster);
					break;
                case BoosterType.FLYER:
                    ActivateFlyerBooster(activatorBooster, booster as IElement);
                    break;
			}
		}
	}

	/// <summary>
	/// Activates the diagonals booster.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="defaultEpicenter">Default epicenter.</param>
	private void ActivateDiagonalsBooster(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
	{
		// The epicenter is resolved before the activator check because both branches use it.
		CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
		IBoostable activatorBooster = AssertBooster(activator);
		if (activatorBooster != null) {
			// Diagonals combinations: any stripe or another diagonals booster makes an asterisk
			// and a square makes a sun (3x3 block plus diagonal rays); super-color and flyer
			// activators take over as in ActivateStripeByBooster.
			switch (activatorBooster.BoosterType) {
				case BoosterType.STRIPE_HORIZONTAL:
				case BoosterType.STRIPE_VERTICAL:
				case BoosterType.DIAGONALS:
					HitAsterisk(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SQUARE:
					HitSun(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SUPER_COLOR:
					activatorBooster.activate(booster);
					break;
				case BoosterType.FLYER:
					ActivateFlyerBooster(activatorBooster, booster as IElement);
					break;
			}
		} else {
			HitDiagonals(booster, epicenter);
		}
	}

	/// <summary>
	/// Activates the squere booster.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="defaultEpicenter">Default epicenter.</param>
	private void ActivateSquareBooster(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
	{
		CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
		IBoostable activatorBooster = AssertBooster(activator);

		if (activatorBooster != null) {
			// Square combinations: a stripe gives a bold cross of three rows and three columns,
			// diagonals give a sun, and square+square gives a 5x5 block through HitBoldSquare.
			switch (activatorBooster.BoosterType) {
				case BoosterType.STRIPE_HORIZONTAL:
				case BoosterType.STRIPE_VERTICAL:
					HitBoldCross(activatorBooster, booster, epicenter);
					break;
				case BoosterType.DIAGONALS:
					HitSun(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SQUARE:
					HitBoldSquare(activatorBooster, booster, epicenter);
					break;
				case BoosterType.SUPER_COLOR:
					activatorBooster.activate(booster);
					break;
				case BoosterType.FLYER:
					ActivateFlyerBooster(activatorBooster, booster as IElement);
					break;
			}
		} else {
			HitSquare(booster, epicenter);
		}
	}

	/// <summary>
	/// Hits the square and the diagonals.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitSun(IBoostable booster, IBoostable activator, CellRC epicenter)
	{
		// The 3x3 block includes the epicenter and the diagonal rays exclude it, so the centre is
		// listed once.
		CellRCList cellsList = GetSquareCells(epicenter, 1);
		cellsList.AddRange(GetDiagonalCells(epicenter));

		HitElements(cellsList, booster, activator);

		// These effects start after the hit has already run, unlike HitColumn and HitRow, which
		// hit from the effect callback.
		viewInterface.StripeEffect(epicenter, 45f);
		viewInterface.StripeEffect(epicenter, 135f);
		// The bomb colour comes from the first booster argument, which in combinations is the
		// activator.
		viewInterface.SquareBombEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);

	}

	/// <summary>
	/// Hits the diagonals.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitDiagonals(IBoostable booster, CellRC epicenter)
	{
		CellRCList cellsList = GetDiagonalCells(epicenter);
		HitElements(cellsList, booster);

		viewInterface.StripeEffect(epicenter, 45f);
		viewInterface.StripeEffect(epicenter, 135f);
	}

	/// <summary>
	/// Hits the square.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitSquare(IBoostable booster, CellRC epicenter)
	{
		CellRCList cellsList = GetSquareCells(epicenter, 1);
		HitElements(cellsList, booster);
		viewInterface.SquareBombEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);
	}

	/// <summary>
	/// Hits the column.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitColumn(IBoostable booster, CellRC epicenter)
	{
		// The hit is deferred into the effect's callback, so cells are hit only when the view
		// invokes it; the list is captured by the lambda.
		CellRCList cellsList = GetColumnCells(epicenter.column);

		viewInterface.StripeEffect(epicenter, 90f, 
			() => HitElements(cellsList, booster)
		);
	}

	/// <summary>
	/// Hits the bold square.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitBoldSquare(IBoostable booster, IBoostable activator, CellRC epicenter)
	{
		// Distance 2 gives a 5x5 block of 25 coordinates, which near an edge includes coordinates
		// outside the grid.
		CellRCList cellsList = GetSquareCells(epicenter, 2);

		HitElements(cellsList, booster, activator);
		viewInterface.SquareBombBoldEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);

	}

	/// <summary>
	/// Hits the bold cross.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitBoldCross(IBoostable booster, IBoostable activator, CellRC epicenter)
	{
		// Three full columns plus three full rows centred on the epicenter; the nine cells where
		// they overlap appear twice in the list.
		CellRCList cellsList = GetTriColumnCells(epicenter.column);
		cellsList.AddRange(GetTriRowCells(epicenter.row));

		// Three horizontal stripes (angle 0) on the rows above, at and below the epicenter and
		// three vertical ones (angle 90) on the neighbouring columns; effects for neighbours off
		// the grid are skipped, and only the centre horizontal stripe carries the hit callback.
		CellRC up = epicenter.up;
		if (grid.hasCell(up)) {
			viewInterface.StripeEffect(up, 0);
		}
		viewInterface.StripeEffect(epicenter, 0f, () => HitElements(cellsList, booster, activator));
		CellRC down = epicenter.down;
		if (grid.hasCell(down)) {
			viewInterface.StripeEffect(down, 0);
		}

		CellRC left = epicenter.left;
		if (grid.hasCell(left)) {
			viewInterface.StripeEffect(left, 90);
		}
		viewInterface.StripeEffect(epicenter, 90);
		CellRC right = epicenter.right;
		if (grid.hasCell(right)) {
			viewInterface.StripeEffect(right, 90);
		}
	}

	/// <summary>
	/// Hits the cross.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitCross(IBoostable booster, IBoostable activator, CellRC epicenter)
	{
		// Full row plus full column, with the epicenter listed in both; the hit runs in the
		// callback of the vertical stripe effect.
		CellRCList cellsList = GetRowCells(epicenter.row);
		cellsList.AddRange(GetColumnCells(epicenter.column));

		viewInterface.StripeEffect(epicenter, 0f);
		viewInterface.StripeEffect(epicenter, 90f, () => 
			HitElements(cellsList, booster, activator)
		);
	}

	/// <summary>
	/// Hits the asterisk.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitAsterisk(IBoostable booster, IBoostable activator, CellRC epicenter)
	{
		// Row, four diagonal rays and column form an eight-direction star; the hit runs at once,
		// then the stripe effects at 0, 45, 90 and 135 degrees are started.
		CellRCList cellsList = GetRowCells(epicenter.row);
		cellsList.AddRange(GetDiagonalCells(epicenter));
		cellsList.AddRange(GetColumnCells(epicenter.column));

		HitElements(cellsList, booster, activator);

		viewInterface.StripeEffect(epicenter, 0f);
		viewInterface.StripeEffect(epicenter, 45f);
		viewInterface.StripeEffect(epicenter, 90f);
		viewInterface.StripeEffect(epicenter, 135f);
	}

	/// <summary>
	/// Hits the row.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="epicenter">Epicenter.</param>
	private void HitRow(IBoostable booster, CellRC epicenter)
	{
		CellRCList cellsList = GetRowCells(epicenter.row);

		viewInterface.StripeEffect(epicenter, 0f, 
			() => HitElements(cellsList, booster)
		);
	}

	/// <summary>
	/// Clears the booster.
	/// </summary>
	/// <param name="boostableElement">Boostable element.</param>
	/// <param name="activity">Activity.</param>
	protected void clearBooster(IBoostable boostableElement, ElementActivity activity = null, bool visible = true)
	{
		// Clears only an element that is active, still on a grid cell and held in the TOP layer;
		// anything else, including a null or non-element booster, is left alone. When an activity
		// is given the element is recorded in it before clear, and visible is passed on to clear.
		IElement element = boostableElement as IElement;
		if (element != null && element.IsActive() && grid.hasCell(element.Holder.rc) && element.Holder.layer == ElementLayer.TOP)
		{
			if (activity != null)
			{
				activity.Add(element);
			}
			element.clear(visible);
		}
	}

	/// <summary>
	/// Gets the diagonal cells.
	/// </summary>
	/// <returns>The Diagonal cells.</returns>
	/// <param name="cellRC">Cell Row&Column center.</param>
	private CellRCList GetDiagonalCells(CellRC cellRC) {
		// Capacity 18 is only an initial size; the list grows as needed.
		CellRCList cellsList = new CellRCList(18);
		Vector2[] vectorsList = {
			new Vector2(-1, -1),
			new Vector2(1, 1),
			new Vector2(1, -1),
			new Vector2(-1, 1),
		};
		// Walks outward in each diagonal direction until the first coordinate without a cell, so
		// the epicenter is excluded and a hole ends that ray. On a full 9x9 grid from (4,4) each
		// ray has 4 cells, 16 in all.
		foreach (Vector2 direction in vectorsList) {
			CellRC diagonalRC = (CellRC) ((Vector2)cellRC + direction);
			while (grid.hasCell(diagonalRC)) {
				cellsList.Add(diagonalRC);
				diagonalRC = (CellRC) ((Vector2)diagonalRC + direction);
			}
		}
		return cellsList;
	}

	/// <summary>
	/// Gets the column cells.
	/// </summary>
	/// <returns>Cells list.</returns>
	/// <param name="column">Column.</param>
	protected CellRCList GetColumnCells(int column) {
		CellRCList cellsList = new CellRCList(9);
		
		// Scans down from row 0 and stops at the first row without a cell, so a column whose top
		// cell is missing yields an empty list and cells below a gap are not included.
		CellRC cellRC = new CellRC(0, column);
		while (grid.hasCell(cellRC)) {
			cellsList.Add(cellRC);
			cellRC.row++;
		}
		return cellsList;
	}

	/// <summary>
	/// Gets the row cells.
	/// </summary>
	/// <returns>Cells list.</returns>
	/// <param name="row">Row.</param>
	protected CellRCList GetRowCells(int row) {
		CellRCList cellsList = new CellRCList(9);
		
		// The same scan along the row from column 0, stopping at the first missing cell.
		CellRC cellRC = new CellRC(row, 0);
		while (grid.hasCell(cellRC)) {
			cellsList.Add(cellRC);
			cellRC.column++;
		}
		return cellsList;
	}

	/// <summary>
	/// Gets the tri column cells.
	/// </summary>
	/// <returns>Cells list.</returns>
	/// <param name="column">Column.</param>
	private CellRCList GetTriColumnCells(int column) {
		CellRCList cellsList = new CellRCList(27);
		// Collects columns column-1, column and column+1; a column outside the grid adds nothing,
		// so at column 0 only two columns are gathered.
		for (var dc = -1; dc <= 1; dc++) {
			CellRCList columnCells = GetColumnCells(column + dc);
			cellsList.AddRange(columnCells);
		}
		return cellsList;
	}	

	/// <summary>
	/// Gets the tri row cells.
	/// </summary>
	/// <returns>Cells list.</returns>
	/// <param name="row">Row.</param>
	private CellRCList GetTriRowCells(int row) {
		CellRCList cellsList = new CellRCList(27);
		// Rows row-1, row and row+1, each scanned by GetRowCells.
		for (var dr = -1; dr <= 1; dr++) {
			CellRCList rowCells = GetRowCells(row + dr);
			cellsList.AddRange(rowCells);
		}
		return cellsList;
	}

	/// <summary>
	/// Gets the square cells.
	/// </summary>
	/// <returns>Cells list.</returns>
	/// <param name="cellRC">Cell Row&Column center.</param>
	/// <param name="distance">Distance.</param>
	private CellRCList GetSquareCells(CellRC cellRC, byte distance) {
		CellRCList cellsList = new CellRCList(9);

		// Every coordinate of the (2*distance+1) by (2*distance+1) block is added without a grid
		// check: distance 1 gives 9, distance 2 gives 25; coordinates off the grid are not
		// filtered here.
		for (var dr = -distance; dr <= distance; dr ++) {
			for (var dc = -distance; dc <= distance; dc++) {
				CellRC rc = (CellRC)((Vector2) cellRC + new Vector2(dr, dc));
				cellsList.Add(rc);
			}
		}
		return cellsList;
	}

    /// <summary>
    /// A live booster activator other than super-color launches the flyer with that activator
    /// riding along; a super-color activator takes over instead; with no booster activator the
    /// flyer launches alone.
    /// </summary>
    private void ActivateFlyerBooster(IBoostable flyer, IElement activator) 
    {
        IBoostable activatorBooster = AssertBooster(activator);
        if (activatorBooster != null)
        {
            switch (activatorBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.DIAGONALS:
                case BoosterType.SQUARE:
                case BoosterType.FLYER:
                    {
                        StartFlyer(flyer, activator);
                    }
                    break;
                case BoosterType.SUPER_COLOR:
                    activatorBooster.activate(flyer);
                    break;
            }
        }
        else
        {
            StartFlyer(flyer);
        }
    }

    private void StartFlyer(IBoostable flyerBooster, IElement activator = null)
    {
        CellRC epicenter = getEpicenter(flyerBooster, activator);
        clearBooster(flyerBooster, default(ElementActivity), false);

        IElement flyer = flyerBooster as IElement;

        // True when a booster other than a flyer rides along, so each target cell later activates
        // that booster there with the cell as fallback epicenter.
        bool boosterMustBeActivated = false;

        IBoostable activatorBoostable = activator as IBoostable;
        if (activatorBoostable != null)
        {
            clearBooster(activatorBoostable, default(ElementActivity), false);

            boosterMustBeActivated = !(activator is HDElementBoosterFlyer);
        }

        // Neighbours of the epicenter along Grid.Directions that exist on the grid; they are hit
        // in the before-flying callback.
        CellRCList cellsOfHitting = new CellRCList(4);
        foreach (Vector2 direction in Grid.Directions)
        {
            Grid.Cell targetCell = grid.getCell((CellRC)((Vector2)epicenter + direction));
            if (targetCell != null)
            {
                cellsOfHitting.Add(targetCell.RC);
            }
        }

        if (!spreadingGrassGoalIsFetched)
        {
            spreadingGrassGoal = HDGlobal.LevelConfig.Objective.FindGoal(new GoalDescriptor(ElementType.SPREADING_GRASS, 0, 0));
            spreadingGrassGoalIsFetched = true;
        }

        // A goal with nothing left is dropped, and since the fetched flag stays set it is not
        // looked up again.
        if (spreadingGrassGoal != null && spreadingGrassGoal.GetRest() == 0)
        {
            spreadingGrassGoal = null;
        }

        // Number of targets: 3 when another flyer activated this one, otherwise 1.
        int boosterCount = activatorBoostable != null && activatorBoostable is HDElementBoosterFlyer ? 3 : 1;

        GridCellHolderList targets = new GridCellHolderList();
        // The first pass avoids cells other flyers already target and records its picks in
        // exceptCells; the second ignores exclusions and adds targets only if the first fell
        // short, e.g. with 3 wanted and 2 found it adds one more, which may be a cell already
        // taken.
        FindFlyerTargets(boosterCount, flyer.LastHolder.rc, exceptCells, targets);
        FindFlyerTargets(boosterCount, flyer.LastHolder.rc, null, targets);
        // The view drives three callbacks: before flying, when the flyer leaves, and once per
        // target reached; Token.invalid is passed when there is no boostable activator.
        viewInterface.AnimateBoosterFlyer(flyer.Token, activatorBoostable == null ? Token.invalid : activator.Token, targets,
            () => // Before flying
            {
                // The activator leaves the grid first, then the neighbour cells are activated,
                // grassed and hit by the flyer under their own activity, which CollectEmpty
                // receives afterwards.
                grid.RemoveElement(activatorBoostable as IElement);

                ElementActivity elementActivity = elementActivityList.Create("Rocketship Near Hit");
                ElementList hitElements = PrepareHitElements(cellsOfHitting, elementActivity);
                grid.SpreadGrass(epicenter, hitElements);
                grid.HitActiveElements(hitElements, flyerBooster);
                elementActivityList.CollectEmpty(elementActivity);
            },
            () => // Fly
            {
                grid.RemoveElement(flyer);
            },
            targetCell => // Hit random target
            {
                IElement targetElement = grid.getElement(targetCell);
                if (targetElement != null) {
                    // Only a passive target still on the grid is activated, grassed and hit; the
                    // riding booster is triggered at the target cell whether or not an element was
                    // hit, and the cell is released from exceptCells for later flyers.
                    if (targetElement.IsPassive() && grid.hasCell(targetElement.RC))
                    {
                        targetElement.SetElementActive();
                        grid.SpreadGrass(epicenter, new IElement[] { targetElement });
                        targetElement.hit(flyerBooster);
                    }
                }
                if (boosterMustBeActivated) {
                    activate(activatorBoostable, null, targetCell.rc);
                }
                exceptCells.Remove(targetCell.rc);
            }
        );

    }

    /// <summary>
    /// Adds up to maxTargets minus the targets already present, from random top elements more than
    /// 2 away from origin by straight-line distance: a cell 2 rows and 1 column away (about 2.24)
    /// qualifies, one exactly 2 away does not. Goal elements are tried before any element.
    /// </summary>
    private void FindFlyerTargets(int maxTargets, CellRC originRC, CellRCList exceptCellsList, GridCellHolderList targets)
    {
        int targetCount = targets.Count;

        // Search for goal elements
        if (targetCount < maxTargets)
        {
            grid.ForRandomTop(
                e =>
                {
                    if (!(exceptCellsList != null && exceptCellsList.Contains(e.RC))) {
                        if (Vector2.Distance((Vector2)e.RC, (Vector2)originRC) > 2) {
                            var targetGoal = HDGlobal.LevelConfig.Objective.FindGoal(e.GoalDescriptor);
                            // && binds tighter than ||: an element counts if its goal still has
                            // something left, or if the spreading-grass goal is active and no
                            // SUBSTATE element sits on its cell.
                            if (targetGoal != null && targetGoal.GetRest() > 0 || spreadingGrassGoal != null && grid.getElement(e.RC, ElementLayer.SUBSTATE) == null) {
                                targets.Add(e.Holder);
                                ++targetCount;
                                if (exceptCellsList != null)
                                { 
                                    exceptCellsList.Add(e.RC);
                                }
                            }
                        }
                    }
                    // The callback returns whether more targets are still wanted.
                    return targetCount < maxTargets;
                }
            );
        }

        // Search for any other element
        if (targetCount < maxTargets)
        {
            grid.ForRandomTop(
                e =>
                {
                    if (!(exceptCellsList != null && exceptCellsList.Contains(e.RC))) {
                        if (Vector2.Distance((Vector2)e.RC, (Vector2)originRC) > 2) {
                            targets.Add(e.Holder);
                            ++targetCount;
                            if (exceptCellsList != null) {
                                exceptCellsList.Add(e.RC);
                            }
                        }
                    }
                    return targetCount < maxTargets;
                }
            );
        }
    }

	/// <summary>
	/// Asserts the booster.
	/// </summary>
	/// <returns>The element as booster, or <c>null</c> if it is not an active booster on the grid.</returns>
	/// <param name="element">Element.</param>
	protected IBoostable AssertBooster(IElement element)
	{
		// Returns the element as IBoostable only if it is on a grid cell and InState(null) is
		// false; a non-boostable element also gives null through the as cast.
		if (element != null && grid.hasCell(element.RC) && !element.InState(null))
            return element as IBoostable;
	
		return null;
	}

    private ElementList PrepareHitElements(System.Collections.Generic.IEnumerable<CellRC> cellsList, ElementActivity activity)
    {
        ElementList elementGroup = new ElementList();
        // A null or empty list gives an empty result; each passive top element found on the grid
        // is switched active, recorded in the activity and returned.
        if (cellsList != null && cellsList.Count() > 0)
        {
            foreach (CellRC cellRC in cellsList)
            {
                IElement element = grid.getTopElement(cellRC);
                if (element != null && element.IsPassive() && grid.hasCell(element.RC))
                {
                    element.SetElementActive();
                    if (activity != null)
                        activity.Add(element);
                    elementGroup.Add(element);
                }
            }
        }
        return elementGroup;
    }

	/// <summary>
	/// Hits the elements.
	/// </summary>
	/// <param name="cellsList">Cells list.</param>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	private void HitElements(System.Collections.Generic.IEnumerable<CellRC> cellsList, IBoostable booster, IBoostable activator = null) {
		// Targets are marked active first, grass spreads from both boosters, both boosters are
		// cleared into the same activity, and only then are the targets hit with booster as
		// source; the activity goes to CollectEmpty at the end.
		ElementActivity activity = elementActivityList.Create("Booster");
        ElementList elementsToHit = PrepareHitElements(cellsList, activity);

       grid.SpreadGrass(new IElement[] { booster as IElement, activator as IElement }, elementsToHit);

       clearBooster(booster, activity);
       clearBooster(activator, activity);

       grid.HitActiveElements(elementsToHit, booster);

       elementActivityList.CollectEmpty(activity);
	}

}
