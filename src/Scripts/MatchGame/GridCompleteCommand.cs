/*
 * Refills the board after clears and hands control back once it settles. Execute only counts a
 * request. A coroutine started at construction serves one request per frame: it hits matches,
 * then, if no element is still routed, lets elements fall, roll diagonally and spawn placeholders
 * into column tops, recording every move in the shared ElementRouteMap. Placeholders are then
 * replaced by real elements, and all routed elements go into one activity to be animated. When
 * nothing moves, ReleaseGrid picks between a win, out of moves, a shuffle or a swap hint.
 */
using DG.Tweening;
using strange.extensions.pool.api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class GridCompleteCommand : MatchGameCommand {

								const		ElementLayer	TOP		= ElementLayer.TOP	;

	[Inject]					public		GameOverCommand	gameOverCommand		{	get ; set ;	}
	[Inject]					public		ElementCreator	elementCreator		{	get ; set ;	}
	[Inject]					public		GridShuffleCommand	gridShuffleCommand	{	get ; set ;	}
	[Inject]					public		LevelLogService	levelLogService		{	get ; set ;	}
	[Inject]					public		ElementActivityList	elementActivityList	{	get ; set ;	}

	[Inject(ElementType.NONE)]	public		IPool			elementSpawnPool	{	get ; set ;	}

	[Inject]					public		ElementRouteMap	elementRouteMap		{	get ; set ;	}


	/// <summary>
	/// Both spawn counters are reset by CompleteColumns and raised by SpawnElement. The per-column
	/// count sets how far above the grid each new spawn starts.
	/// </summary>
	int											spawnCount							;
	Stack<int>									columnsToComplete	= new Stack<int>( 11 ) 		;
	List<int>									spawnCountByColumn	= new List<int>( 11 ) 		;
	CellRC										rc					= new CellRC(0,0)			;
	/// <summary>
	/// Counts pending Execute calls. The coroutine takes one per frame, so repeated requests run on
	/// separate frames.
	/// </summary>
	int											gridCompleteRequests				;


	/**
		Constructor method.
	 */
	[PostConstruct]	public		override void	OnPostConstruct()	{
		base.OnPostConstruct() ;

		StartCoroutine( routine() ) ;
	}

	public		override	void	Execute()	{
		gridCompleteRequests ++ ;
	}

	IEnumerator					routine()	{
		while(true) {
			yield return null ;
			if(gridCompleteRequests == 0) {
				continue ;
			}
			gridCompleteRequests -- ;

			grid.HitAllMatches() ;
			grid.clearSpawnableMechanics() ;
			// CompleteColumns is true only when something was routed. Otherwise mechanics are
			// released and ReleaseGrid decides what happens next.
			if(CompleteColumns()) {
				if(spawnCount > 0) {
					UpgradeSpawns() ;
				}
				StartMovingElements() ;

			} else {
				grid.ReleaseAllMechanics() ;
				ReleaseGrid() ;
			}
		}
	}

	void		UpgradeSpawns()	{
		float	randomValue = UnityEngine.Random.Range( 0.0f, 1.0f ) ;
		int		count		= elementRouteMap.Count() 	;

		for(int i=0; i<count; i++) {
			ElementRouteMap.ElementRouteData	routeData	= elementRouteMap.getElementRoute(i) ;
			if(!(routeData.element is ElementSpawn)) {
				continue ;
			}

			ElementSpawn	elementSpawn	= routeData.element as ElementSpawn ;
			IElement		newElement		= grid.Spawn( SpawningBorder.TOP, randomValue, elementSpawn.RC ) ;
			// A spawn that is null or would form a match is discarded. It is replaced by a simple
			// element created with ElementColor.NONE, repeating until the element no longer
			// matches.
			while(newElement == null || grid.HasMatches( newElement, elementSpawn )) {
				if(newElement != null) {
					grid.DeleteElement( newElement ) ;
				}
				newElement = elementCreator.createSimpleElement(ElementColor.NONE) ;
			}

			CellHolder					holder			= elementSpawn.Holder ;
			grid.DeleteElement( elementSpawn ) ;
			grid.setElement( newElement, holder ) ;
			newElement.SetElementActive() ;

			// The route entry now points at the real element, so StartMovingElements animates it
			// along the placeholder's path.
			routeData.element = newElement ;
		}
	}

	void		StartMovingElements()	{
		ElementActivity		activity	= elementActivityList.Create("GridCompleteCommand") ;

		int		count		= elementRouteMap.Count() 	;
		for(int i=0; i<count; i++) {
			ElementRouteMap.ElementRouteData	routeData	= elementRouteMap.getElementRoute(i) ;
			if(routeData.element == null) {
				continue ;
			}

			activity.Add(routeData.element) ;
			routeData.element.SetElementActive();
		}
		viewInterface.onElementMoved(false);
	}

	void		EnsureElementRoutes()	{
		// remove the elements from the map if they are not present on the grid
		for(int i=0;i<elementRouteMap.Count();) {
			ElementRouteMap.ElementRouteData	routeData	= elementRouteMap.getElementRoute(i) ;
			if(grid.ContainsElement(routeData.element)) {
				i ++ ;
				continue ;
			}
			else {
				elementRouteMap.RemoveElementRouteAt(i) ;
			}
		}
	}

	void		ReleaseGrid()	{
		// A cleared objective is checked before the move count, so clearing the level on the last
		// move still counts as a win. A shuffle is tried only when moves remain but no candidate
		// swap exists.
		if(grid.IsIdle() && grid.IsEnabled()) {
			if(viewInterface.hasTutorial()) {
				viewInterface.showTutorial();
			}

			if(HDGlobal.LevelConfig.Objective.checkOnCleared() == true) {
				gameOverCommand.Execute( GameResult.WIN ) ;
				return ;
			}

			if(player.Moves == 0) {
				gameOverCommand.Execute( GameResult.OUT_OF_MOVES ) ;
				return ;
			}

			ElementMatches match = grid.randomCandidateMatches() ;
			if(match.Success == false) {
				gridShuffleCommand.Execute() ;
				return ;
			}

			if(viewInterface.isTutorialActivated() == false) {
				viewInterface.OnElementSwapHinted( match.ConvertAll<Token>(
					delegate(IElement e) {
						return e.Token ;
					}
				) ) ;
			}
		}
	}

	bool		CompleteColumns()	{
		Debug.LogFormat("FILL grid - BEGIN");

		// do not complete columns if there is still element moving
		if(elementRouteMap.Count() > 0) {
			return false ;
		}

		// remove the elements from the map if they are not present on the grid
		EnsureElementRoutes();

		spawnCount = 0 ;
		spawnCountByColumn.Clear() ;

		rc.column	= 0 ;
		// Each column, from 0 up to the first one with no cell at row RowCount-2, gets a zeroed
		// spawn counter and a first fall-and-spawn pass.
		rc.row		= grid.RowCount-2 ;
		while(grid.hasCell(rc)) {
			spawnCountByColumn.Add(0) ;
			
			FillUpColumn(rc) ;
		
			rc.column ++ ;
		}

		// A plain gravity pass runs first. The second pass also lets blocked elements roll
		// diagonally.
		FillUpColumns() ;
		FillUpColumns( true ) ;

		return elementRouteMap.Count() > 0 ;
	}

	void FillUpColumns( bool rollElement = false )
	{
		InitColumnsToComplete() ;
		while(columnsToComplete.Count > 0) {
			// The popped column is scanned from row 0 downward. The first element that moves
			// refills the column and re-pushes it, so the column is revisited until none of its
			// elements move.
			rc.column 	= columnsToComplete.Pop() ;
			rc.row		= 0 ;
			while(grid.hasCell(rc)) {
				IElement element = grid.getTopElement(rc) ; 
				if(element == null) {
					rc.row ++ ;
					continue ;
				}
				
				if(GravitateElement(element)) {
					FillUpColumn(rc) ;
					columnsToComplete.Push( rc.column ) ;
					break ;
				}

				else if(rollElement && RollElement(element)) {
					FillUpColumn(rc) ;
					GravitateElement(element) ;
					if(columnsToComplete.Contains(element.RC.column) == false) {
						columnsToComplete.Push( element.RC.column ) ;
					}
					columnsToComplete.Push( rc.column ) ;

					// This mirrors the roll. With rc.column 3 and the element now in column 4,
					// sourceColumn is 2, and it is queued if that column exists.
					int sourceColumn = rc.column + rc.column - element.RC.column ;
					if(grid.hasColumn( sourceColumn ) == true) {
						if(columnsToComplete.Contains( sourceColumn ) == false) {
							columnsToComplete.Push( sourceColumn ) ;
						}
						
					}
					break ;
					
				}

				rc.row ++ ;
			}
		}
	}

	void		InitColumnsToComplete()	{
		columnsToComplete.Clear() ;
		// Columns are pushed from the last one down, so column 0 is popped first.
		for(int i=grid.ColumnCount-1; grid.hasColumn(i); i--) {
			columnsToComplete.Push( i ) ;
		}
	}

	void		FallDownColumnElements(	CellRC	bottomCell )	{
		IElement	element	= null ;
		CellRC		rc		= bottomCell ;
		while(grid.hasCell(rc)) {
			element = grid.getTopElement( rc ) ;
			GravitateElement( element ) ;

			rc.row -- ;
		}
	}

	void		FillUpColumn(CellRC bottomRC) {
		FallDownColumnElements(bottomRC) ;

		CellHolder cellHolder = grid.GetColumnTopCell(bottomRC.column) ;
		// SpawnElement returns null once the top cell stays filled or the pool yields no
		// ElementSpawn. Each spawn that falls frees the cell for the next one.
		while(SpawnElement(cellHolder) != null) {
			
		}
	}

	// if the element CAN gravitate
	bool		GravitateElement(IElement element)	{
		bool success = false ;

		CellHolder? downCellHolder = FindBottomHole(element) ;
		if(downCellHolder.HasValue) {
			success = MoveElement(element, downCellHolder.Value) ;
		}

		return success ;
	}

	bool		RollElement(IElement element)	{
		bool success = false ;

		CellHolder halt ;
		bool findResult = findElementRolling(element, out halt) ;
		if(findResult == true) {
			success = MoveElement(element, halt) ;
		}
		return success ;
	}

	IElement	SpawnElement(CellHolder	cellHolder) {
		IElement element = null ;
		if(grid.hasCell(cellHolder.rc) && grid.getElement(cellHolder) == null) {

			element = elementSpawnPool.GetInstance() as ElementSpawn ;

			if(element != null) {
				element.SetElementActive() ;
	
				grid.setElement(element, cellHolder) ;
	
				CellHolder holder = element.Holder ;
				// The first route point sits lastCount+1 rows above the top cell. The first spawn
				// in a column starts one row above it and the second two rows above, so spawns
				// line up off the board.
				int lastCount = spawnCountByColumn[cellHolder.rc.column] ;
				spawnCount ++ ;
				spawnCountByColumn[cellHolder.rc.column] = lastCount + 1 ;
				holder.rc.row -= lastCount + 1;
				elementRouteMap.addRoutePoint(element, holder) ;
	
				if(GravitateElement(element) == false) {
					elementRouteMap.addRoutePoint(element, element.Holder) ;
				}
			}
		}
		return  element ;
	}

	bool		MoveElement(IElement element, CellHolder haltHolder, bool trust = true)	{
		bool moved = false ;

		if(element != null && grid.hasCell(element.RC)) {
			// Only passive elements, or ones already being routed, may move. On success the new
			// holder is appended to the element's route.
			if(element.IsPassive() || elementRouteMap.Contains(element)) {
				if(grid.moveElement(element, haltHolder)) {
					element.SetElementActive() ;
					elementRouteMap.addRoutePoint(element, element.Holder) ;
					moved = true ;
				}
			}
		}
		return moved ;
	}

	CellHolder?	FindBottomHole(IElement	element) {
		CellHolder?	bottomHole = null ;
		if(element is IElementMovable) {
			// Steps down from the element's row, skipping rows with no cell and stopping at the
			// first cell that holds something on the element's layer. For example, from row 2 with
			// rows 3 and 4 empty and row 5 filled, it returns row 4. Non-movable elements get
			// null.
			for(
				CellHolder rc = element.Holder ;
				grid.hasRow( ++ rc.rc.row ) ;
			) {
				if(grid.getCell(rc.rc) == null) {
					continue ;
				}

				if(grid.getElement(rc.rc, element.Layer) != null) {
					break ;
				}

				bottomHole = rc ;
			}
		}

		return bottomHole ;
	}

	bool		findElementRolling(IElement element, out CellHolder halt) {
		bool foundRouteRolling = false ;

		halt = element == null ? CellHolder.Undefined : element.Holder ;

		if(element is IElementMovable) {

			CellHolder rc = halt ;

			// check the halt cell's down cell if returned element is active
			rc.rc.row += 1 ;
			if(grid.getElement(rc) != null) {
				CellHolder rcNext = rc ;

				// check the 'to right' cell (the cell next to the down cell of halt in X axis ) status
				rcNext.rc.column ++ ;
				if(grid.getCell(rcNext.rc) != null && grid.getElement(rcNext.rc, element.Layer) == null) {
					foundRouteRolling = true ;
					halt = rcNext ;
				}
				// otherwise, continue with checking the 'to left' cell -_-
				else {
					rcNext = rc ;
					rcNext.rc.column -- ;
					if(grid.getCell(rcNext.rc) != null) {
						if(grid.getElement(rcNext.rc, element.Layer) == null) {
							foundRouteRolling = true ;
							halt = rcNext ;
						}
					}
				}
			}
		}

		return foundRouteRolling;
	}
}
