/*
 * Keeps a tile-matching board as a column-major array of cells plus two element indexes, one by
 * token and one by cell-and-layer holder, and runs board-wide operations over them. init sizes the
 * board and must run before lookups; dropCell then turns cells into holes, and setElement
 * registers an element in every existing cell its size covers. Traversals walk a lazily built list
 * of non-null cells, and match checks swap two elements, ask the injected matches finder, then
 * swap back. Matched elements are activated, scored and hit with their neighbours, and may leave a
 * booster behind, while counters track ongoing activity and disabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.injector;

public sealed class Grid{
	
    /// <summary>
    /// Every element given to setElement stays here until DeleteElement; RemoveElement and
    /// setElement(null, ...) leave this entry, so the map can hold elements that are no longer on
    /// the board.
    /// </summary>
    private Dictionary<Token, IElement> elementByTokenMap;
    /// <summary>
    /// Maps each cell-and-layer holder to the element covering it; an element larger than one cell
    /// appears under several holders, which is why the row and column collectors check for
    /// duplicates.
    /// </summary>
    private Dictionary<CellHolder, IElement> elementByCellMap;
	/// <summary>
	/// Caches filled on first lookup by GetColumnTopCell and GetColumnBottomCell and emptied only
	/// by init.
	/// </summary>
	private Dictionary<int, CellHolder> topCellByColumn;
	private Dictionary<int, CellHolder> bottomCellByColumn;
	private List<Cell> activeCells;// holds indexes of existing cells for faster retrieving
	/// <summary>
	/// Positions into activeCells, from 0 to count minus one, kept so ForRandomCell can shuffle
	/// positions without reordering activeCells.
	/// </summary>
	private List<int> activeCellsIndex;
    private ElementDataCollector elementDataCollector;
    private Cell[] cellArray;
    private int rowCount;
    private int columnCount;
    /// <summary>
    /// Incremented by BeginActivity and decremented by EndActivity; the grid counts as idle only at
    /// zero, so the calls must be paired.
    /// </summary>
    private int activityReferenceCount;
    /// <summary>
    /// Nested disable count clamped at zero by RetainDisabled; the grid is enabled only while it is
    /// zero.
    /// </summary>
    private int disableRetains;
    /// <summary>
    /// Scratch list shared by randomCandidateMatches, which fills it and clears it before
    /// returning.
    /// </summary>
    private ElementList elementList;
    /// <summary>
    /// Keyed by an insertion counter, so Values come back in the order mechanics were added.
    /// </summary>
    private SortedList<int, MechanicInterface> mechanicList;

    /// <summary>
    /// Four unit steps used to reach the neighbours of a cell; the order left, right, up, down
    /// decides which neighbour FindCandidateElementMatches tries first, while VisitNextElement
    /// shuffles a clone and leaves this array untouched.
    /// </summary>
    private static Vector2[] directionSet = new[]{
		Vector2.left,Vector2.right,Vector2.up,Vector2.down
	};
	
    public Grid(){
        // The custom comparers decide equality of tokens and holders; the numeric capacities are
        // only starting sizes and the collections grow as needed.
        elementByTokenMap = new Dictionary<Token, IElement>(new TokenComparer());
        elementByCellMap = new Dictionary<CellHolder, IElement>(new CellHolderComparer());
		topCellByColumn = new Dictionary<int, CellHolder>(9);
		bottomCellByColumn = new Dictionary<int, CellHolder>(9);
        activeCells = new List<Cell>(81);
		activeCellsIndex = new List<int>(81);
		elementList = new ElementList(256);
		mechanicList = new SortedList<int, MechanicInterface>(14);
		spawningMechanics = new List<MechanicSpawnableInterface>(2);
        // The collector is bound to this grid for its lifetime and reused by every toGridData
        // call.
        elementDataCollector = new ElementDataCollector(this);
    }
	
    /// <summary>
    /// These properties are filled by the injector after construction, so they are null inside the
    /// constructor and methods that use them need injection done first.
    /// </summary>
    [Inject] public GridCompleteCommand gridCompleteCommand { get; set; }
    [Inject] public ElementMatchesFinder elementMatchesFinder { get; set; }
    [Inject] public ViewInterface viewInterface { get; set; }
    [Inject] public Player player { get; set; }
    [Inject] public ElementActivityList elementActivityList { get; set; }
    [Inject] public ElementCreator elementCreator { get; set; }
	[Inject] public ScoreMeter scoreMeter { get; set; }

    /// <summary>
    /// Gathers ElementData for each element the grid's Accept visits; the same list instance is
    /// cleared and refilled on every Collect, so a caller holding an earlier result sees it
    /// replaced.
    /// </summary>
    private sealed class ElementDataCollector : ElementVisitorInterface
	{
        Grid grid;
        List<ElementData> elementData;

        public ElementDataCollector(Grid grid)
		{
            this.grid = grid;
			elementData = new List<ElementData>();
		}

        public List<ElementData> Collect()
		{
			elementData.Clear();
            if (grid != null) grid.Accept(this);
			return elementData;
		}

        /// <summary>
        /// Called by Grid.Accept once per element whose holder is valid; null elements add nothing.
        /// </summary>
        void ElementVisitorInterface.VisitElement(IElement element)
		{
			if (element != null) elementData.Add(element.toElementData());
		}
	}
	
    /// <summary>
    /// A non-null Cell in the array means the board square exists, while a null slot is a hole; the
    /// position is fixed at construction.
    /// </summary>
    public sealed class Cell
	{
        public Cell(CellRC rc)
            : this(rc.row, rc.column)
        {
        }

        public Cell(int row, int column)
		{
			rc = new CellRC(row, column);
		}
		
		private CellRC rc;

		public CellRC RC
		{
			get {return this.rc;}
		}
		//accept a visitor
		public void Accept(CellVisitorInterface cellVisitor) 
		{
            if (cellVisitor != null)
                cellVisitor.VisitCell(this);
		}
	}
	/**
	 * Visits the active cells in a random order until the predicate returns false
	 **/
    private void ForRandomCell(Predicate<Cell> visit)
	{
	    // Shuffles a copy of the position list, not activeCells itself, so ordered traversals
	    // elsewhere keep their order; a visit returning false stops the walk.
	    if (visit == null) return;

        List<Cell> cells = getActiveCells();
        //create shuffled list
        List<int> indexes = new List<int>(activeCellsIndex);
        Shuffle(indexes);
        foreach (int index in indexes)
        {
            Cell cell = cells.ElementAt(index);
            if (cell != null && !visit(cell))
            {
                break;
            }
        }
    }
	
	/**
	 * Build an index to faster retrieval of existing cells
	 */
	private List<Cell> getActiveCells(){
		// The list is built only while it is empty, so it is filled once after init clears it. j
		// counts only non-null cells: with nine slots of which two are null, activeCells gets
		// seven cells and activeCellsIndex holds 0 to 6, in column-major order.
		if( activeCells.Count == 0 && cellArray != null){
			int total = cellArray.Count();
	        for(int i=0, j=0; i<total; i++){
	            Cell cell = cellArray.ElementAt(i);
	            if(cell != null){
					activeCells.Add(cell);
					activeCellsIndex.Add(j);
					j++;
				}	
	        }
		}
		return activeCells;
	}
	
	/**
	 * Visits top elements
	 */
	public void ForEachTop(Predicate<IElement> visit)
	{
		// Cells without a top element are skipped without calling visit; the first false from
		// visit ends the loop.
		if( visit == null ) return;

        List<Cell> cells = getActiveCells();
        bool cont = true;
        for(int i=0, c=cells.Count(); cont && i<c; i++){
            Cell cell = cells.ElementAt(i);
            if(cell != null){
                IElement element = getTopElement(cell);
                if(element != null){
                    cont = visit(element);
                }
            }
        }
	}
	/**
	 * Visits top elements in a random order
	 */
	public void ForRandomTop(Predicate<IElement> visit)
	{
		if( visit == null ) return;

		// An empty cell returns true so the random walk continues; only visit itself can stop it.
		ForRandomCell(delegate(Cell cell) {
            IElement element = getTopElement(cell);
            return ( element == null || visit(element) );
        });
	}
	/**
	 * Get all top elements that match the <code>match</code> predicate and pop results
	 * into <code>list</code>. The list is cleared first.
	 */
	public void GetTopElements(Predicate<IElement> match, ElementList list)
	{
        // A null match accepts every top element; a null list makes the call do nothing.
        if (list == null) return;

        list.Clear();
        List<Cell> cells = getActiveCells();
        for( int i=0, c=cells.Count(); i<c; i++){
            Cell cell = cells.ElementAt(i);
            if(cell != null){
                IElement element = getTopElement(cell);
                if(element != null){
                    if(match==null || match(element)){
                        list.Add(element);
                    }
                }
            }
        }
	}
	
	/**
	 * Get <code>count</code> number of top elements starting from <code>rc</code> going
	 * right and put the objects into the collection. If an element is already present in
	 * the collection, it is skipped.
	 */
	public void GetTopRowElements(CellRC rc, int count, ICollection<IElement> collection)
	{
		// The Contains check keeps an element that covers several scanned cells from being added
		// twice. Positions past the edge or on holes find no holder in the map, and a count of
		// zero or less adds nothing.
		if(collection == null) return;
		
		CellRC cellRC = rc;
		for(int i=0; i<count; i++)
		{
			IElement element = this.getTopElement(cellRC);
			if(element != null && !collection.Contains(element)) collection.Add(element);
			cellRC.column++;
		}
	}
	
	/**
	 * Get the top <code>count</code> number of top elements in a column starting at the
	 * <code>rc</code> location. If an element is already present in the collection,
	 * it is skipped
	 */
	public void GetTopColumnElements(CellRC rc, int count, ICollection<IElement> collection)
	{
		// Increments the row each step; off-board rows and holes give null and are skipped, and a
		// count of zero or less adds nothing.
		if(collection == null) return;
		
		CellRC cellRC = rc;
		for(int i = 0; i < count; i++)
		{
			IElement element = getTopElement(cellRC);
			if(element != null && !collection.Contains(element)) collection.Add(element);
			cellRC.row++;
		}
	}

	/**
	 * Get the element at the designated cell on ElementLayer.TOP
	 */
	public IElement getTopElement(CellRC rc)
	{
		return this.getElement(rc, ElementLayer.TOP);
	}
	/**
	 * Get the element at the designated cell on ElementLayer.TOP
	 */
	public IElement getTopElement(Cell cell)
	{
        return cell == null ? null : getElement(cell.RC, ElementLayer.TOP);
	}

    /// <summary>
    /// Sized rowCount times columnCount, so it needs init first; before that both are zero and the
    /// array is empty.
    /// </summary>
    public T[] CreateGridArray<T>()
    {
        // create a one-dimensional array for the 2D grid
        return new T[rowCount * columnCount];
    }
	
	public bool init(int rows, int columns)
	{
        // Non-positive sizes leave all previous state in place; the return value then only reports
        // whether an earlier init built an array.
        if(rows > 0 && columns > 0)
        {
            // reset dims
			rowCount = rows;
			columnCount = columns;
			
			cellArray = CreateGridArray<Cell>();
			// Cached cells and both element maps are emptied because they describe the previous
			// board.
			activeCells.Clear();
			activeCellsIndex.Clear();
			elementByCellMap.Clear();
			elementByTokenMap.Clear();
			
            // prefill cells
            for (int i = 0; hasRow(i); i++)
			{
				for(int j = 0; hasColumn(j); j++)
				{
                    // build cell and add to grid
					Cell newCell = new Cell(i, j);
                    int cellIndex = ToArrayIndex(i, j);
					this.cellArray.SetValue(newCell, cellIndex);
				}
			}
		
			// Column caches are cleared so the next lookup rescans the new board, which has no
			// holes yet.
			topCellByColumn.Clear();
			bottomCellByColumn.Clear();
		}
        return (cellArray != null);
    }

	public int RowCount { get {return this.rowCount;} }

    public int ColumnCount { get { return this.columnCount; } }

    public int TopRow { get { return 0; } }

    public int ToArrayIndex(int row, int column)
    {
        // Column-major layout: with 9 rows, row 2 in column 3 gives 3*9+2 = 29. Values are not
        // range-checked here; callers guard with hasCell.
        return (column * RowCount) + row;
    }
    public int ToArrayIndex(CellRC rc)
    {
        return ToArrayIndex(rc.row, rc.column);
    }

    public Cell this[int row, int column]
    {
        get { return getCell(row, column); }
    }
	
	public void dropCell(CellRC rc)
	{
		// Turns an existing cell into a hole by nulling its array slot; off-board positions and
		// existing holes are ignored.
		if( hasCell(rc) ){
			var index = ToArrayIndex(rc);
			var cell = cellArray.GetValue(index) as Cell;
			if(cell != null){
				cellArray.SetValue(null, index);
			}
		}
	}

    public Cell getCell(CellRC rc) { return getCell(rc.row, rc.column); }
	private Cell getCell(int row, int column)
	{
		Cell cell = null;
		
		// hasCell only checks bounds, so for a dropped cell this reads the null slot; a null
		// result therefore means either off the board or a hole.
		if(hasCell(row, column)) {
            cell = cellArray.GetValue(ToArrayIndex(row, column)) as Cell;
        }

		return cell;
	}

    public void setElement(IElement element, CellRC rc, ElementLayer layer) { setElement(element, new CellHolder(rc, layer)); }
    public void setElement(IElement element, CellHolder cellHolder)
	{
        if (element == null)
        {
            // A null element clears whatever element sits at this holder and resets that element's
            // holder to Undefined; its token entry stays.
            RemoveElement(getElement(cellHolder));
        }
        else
        {
            // Only new entries are written: cells the element covered before keep pointing at it,
            // so a move must clear the old holder first, as moveElement does.
            elementByTokenMap[element.Token] = element;
            element.SetCellHolder(cellHolder);
            ElementSize elementSize = element.Size;
            Vector2 offset = Vector2.zero;
            // Registers the element in every covered holder: offset.x runs from 1 minus width up
            // to 0 and offset.y from 0 up to height minus 1, added to the anchor vector. A 2 by 2
            // element adds offsets (-1,0), (0,0), (-1,1) and (0,1). Holes and off-board positions
            // are skipped because getCell returns null for them.
            while (offset.y < elementSize.height)
            {
                offset.x = -elementSize.width + 1;
                while (offset.x <= 0)
                {
                    CellHolder otherCell = cellHolder;
                    otherCell.rc = (CellRC)((Vector2)otherCell.rc + offset);
                    if (getCell(otherCell.rc) != null)
                    {
                        elementByCellMap[otherCell] = element;
                    }
                    offset.x ++;
                }
                offset.y ++;
            }
        }
    }

    public IElement getElement(Token token)
	{
        IElement element = null;
        // TryGetValue leaves the default null on a miss, so unknown tokens give null.
        elementByTokenMap.TryGetValue(token, out element);
		return element;
	}

    public IElement getElement(CellHolder cellHolder)
	{
        IElement element = null;
        elementByCellMap.TryGetValue(cellHolder, out element);
		return element;
	}

	public IElement getElement(int row, int column, ElementLayer layer)
	{
		return this.getElement(new CellHolder(row, column, layer));
	}

	public IElement getElement(CellRC rc, ElementLayer layer)
	{
		return this.getElement(new CellHolder(rc, layer));
	}

    public GridData toGridData()
    {
        // Cell data comes from toCellData and element data from the collector's reused list.
        return new GridData(rowCount, columnCount, toElementData(), toCellData());
    }

    private IEnumerable<CellData> toCellData()
    {
        var dataList = new List<CellData>();

        // Emits cells row by row although the array is column-major; each position yields one
        // CellData whether or not it is a hole, so a 9 by 9 board always yields 81 entries.
        CellRC rc = new CellRC(0, 0);
        while ( hasRow(rc.row) )
        {
            rc.column = 0;
            while ( hasColumn(rc.column) )
            {
                // Reads the raw slot rather than getCell, so a null here is exactly the hole flag
                // for this position.
                object cell = cellArray.GetValue(ToArrayIndex(rc));
                CellData data = new CellData();
                data.rc = rc;
                data.isHole = (cell == null);
                // getCell returns null off the board, so edge cells report holes on their outer
                // sides as well as next to dropped cells.
                data.hasTopHole = (getCell(rc.up) == null);
                data.hasBottomHole = (getCell(rc.down) == null);
                data.hasLeftHole = (getCell(rc.left) == null);
                data.hasRightHole = (getCell(rc.right) == null);
                data.hasTopLeftHole = (getCell(rc.up.left) == null);
                data.hasTopRightHole = (getCell(rc.up.right) == null);
                data.hasBottomLeftHole = (getCell(rc.down.left) == null);
                data.hasBottomRightHole = (getCell(rc.down.right) == null);
                dataList.Add(data);
                rc.column++;
            }
            rc.row++;
        }
        return dataList;
    }

    private IEnumerable<ElementData> toElementData()
    {
        // Returns the collector's shared list, valid until the next Collect.
        return elementDataCollector.Collect();
    }

    /**
     * Move an element to a cell destination
     * @param <code>element</code>
     * @param <code>destination</code> the cell destination
     */
    public bool moveElement(IElement element, CellHolder destination)
	{

		bool result = false;
        // ContainsElement only checks for a valid holder; both the element's current cell and the
        // destination cell must exist, and only the destination holder on its own layer is tested
        // for emptiness.
        if (ContainsElement(element))
		{
            Cell source = getCell(element.RC);
            Cell destinationCell = getCell(destination.rc);
            if (source != null && destinationCell != null)
			{
                IElement findElement = getElement(destination);
                //only move into an empty destination
                if (findElement == null)
				{
                    //first remove exiting element
                    //why? cause the grid has elements listed by rows&columns && by positions 
                    setElement(null, element.Holder);
                    //set element on target location
                    setElement(element, destination);
                    result = true;
                }
            }
        }
        return result;
	}
    /**
	 * Swap the position of two elements
	 * @param <code>origin</code>
	 * @param <code>target</code>
	 */
    public bool swapElement(IElement origin, IElement target)
    {
        bool result = false;
        // Null or identical arguments change nothing and return false, which Matches relies on to
        // skip the swap back.
        if (origin != null && target != null && !ReferenceEquals(target, origin))
        {
            var originHolder = origin.Holder;
            var targetHolder = target.Holder;
            // swap the elements on the grid
	        setElement(origin, targetHolder);
	        setElement(target, originHolder);
            result = true;

        }
        return result;
    }
	
    private ElementMatches Matches(IElement element, IElement swap = null)
	{
        ElementMatches matches = null;
        // Only matchable elements are checked. With a swap partner the two are exchanged, the
        // finder runs on that layout, and a second swapElement exchanges them back, so the board
        // ends as it began. Without a partner the board is checked as it is.
        if (element is IElementMatchable){
            bool isSwapped = swapElement(element, swap);
            matches = elementMatchesFinder.Find(element);
            if(isSwapped) swapElement(element, swap);
        }
        return matches;
	}
	
	// Checks to see if both elements will return any matches
    public bool HasMatches(IElement element, IElement swap = null)
    {
        ElementMatches matches = Matches(element, swap);
        return (matches != null && matches.Success);
    }
	
    /// Checks to see if the one or more elements will return any matches
    public bool hasInstantMatches()
    {
        bool foundMatch = false;
        for (int j = 0; !foundMatch && (j < columnCount); j++)
        {
            for (int i = 0; !foundMatch && (i < rowCount); i++)
            {
                IElement element = getElement(i, j, ElementLayer.TOP);
                // HasMatches returns false for empty cells and non-matchable elements, so they do
                // not stop the scan; the first match ends both loops.
                foundMatch = HasMatches(element);
            }
        }
        return foundMatch;
    }

    /// Attemps to find an element combination that would match if swapped.
    private ElementMatches FindCandidateElementMatches(IElement element)
    {
        ElementMatches matches = null;
        if (element != null)
        {
            // find a match if and when swapped with another element
            foreach (Vector2 direction in directionSet)
            {
                // Off-board or empty neighbours give null and fail the IElementMovable test.
                var swap = getTopElement((CellRC)((Vector2)element.RC + direction));
                //match only if both are moveable
                if (swap is IElementMovable)
                {
                    // Directions are tried in directionSet order and the first successful swap
                    // wins; the finder's result is stored as a copy.
                    ElementMatches swappedMatches = Matches(element, swap);
                    if (swappedMatches != null && swappedMatches.Success)
                    {
                        matches = swappedMatches.Copy();
                        break;
                    }
                    else if (element is IBoostable)
                    {
                        ElementMatches comboMatches = new ElementMatches();
                        comboMatches.Add(element);
                        comboMatches.Add(swap);
                        matches = comboMatches;
                        matches.Shape = MatchShape.MATCH_BOOSTER;
						break;
                    }
                }
            }
        }
        return matches;
    }

    /// Finds a random combination of elements that will match if swapped.
    public ElementMatches randomCandidateMatches()
    {
        ElementMatches movableCombination = null;
        // iterate each element in grid 
        GetTopElements((e) => {
            // Candidates are movable top elements that can either match or act as a booster.
            return (e is IElementMovable && ( e is IElementMatchable || e is IBoostable ));
        }, elementList);
        // choose elements randonly and test to see if we can create a trio match
        while (movableCombination == null && elementList.Count() > 0)
        {
            // grab a random element, then find a combination
            var index = UnityEngine.Random.Range(0, elementList.Count());
            IElement element = elementList[index];
            elementList.RemoveAt(index);

            movableCombination = FindCandidateElementMatches(element);
        }
		// The shared list is emptied before returning, and an empty ElementMatches replaces null
		// when no candidate works.
		elementList.Clear();
        return movableCombination ?? new ElementMatches();
    }

    /// Returns true if the provided column index is within the column count;
    public bool hasColumn(int column)
	{
		return (column >= 0 && column < columnCount);
	}
	
    /// Returns true if the row provided index is within the row count;
    public bool hasRow(int row)
	{
		return (row >= 0 && row < rowCount);
	}
	
    /// Return true if grid has a cell on the given rc;
    public bool hasCell(CellRC rc) { return hasCell(rc.row, rc.column); }
    public bool hasCell(int row, int column)
	{
		// Bounds check only; a dropped cell still passes, so code that needs an existing cell
		// tests getCell for null.
		return hasRow(row) && hasColumn(column);
	}
	
	// Returns the top most element with an actual cell definition in the grid column.

    public CellHolder GetColumnTopCell(int column)
	{
        // Scans from row 0 for the first non-null cell and caches it as a TOP-layer holder; a
        // column whose rows 0 and 1 are holes yields row 2. Invalid columns and columns made only
        // of holes return Undefined and are not cached, so they are rescanned on each call.
        CellHolder cell = CellHolder.Undefined;
        if (hasColumn(column))
		{
            if (topCellByColumn.ContainsKey(column))
			{
                cell = topCellByColumn[column];
            }
            else
			{
            	// search may then go through grid returning the topmost cell
                for (int row = 0; hasRow(row); row++)
				{
                	// cell is actually a bucket of cells used to build out the board, no cell - skip
					if (getCell(row, column) != null)
					{
                        cell = new CellHolder(row, column, ElementLayer.TOP);
                        topCellByColumn.Add(column, cell);
                        break;
                    }
                }
            }
        }
        return cell;
    }

	// Returns the bottom most element with an actual cell definition in the grid column.
	public CellHolder GetColumnBottomCell(int column)
	{
		// Mirror of GetColumnTopCell scanning from the last row down to 0; with 9 rows and row 8 a
		// hole, row 7 is returned and cached.
		CellHolder cell = CellHolder.Undefined;
		if(hasColumn(column))
		{
			if(bottomCellByColumn.ContainsKey(column))
			{
				cell = bottomCellByColumn[column];
			}
			else
			{
				for(int row = rowCount - 1; hasRow(row); --row)
				{
					// cell is actually a bucket of cells used to build out the board, no cell - skip
					if(getCell(row, column) != null)
					{
						cell = new CellHolder(row, column, ElementLayer.TOP);
						bottomCellByColumn.Add(column, cell);
						break;
					}
				}
			}
		}
		return cell;
	}

	public bool AssertReplaceableElement(IElement element)
	{
        // The is test also accepts subclasses of ElementSimple; any other element type is not
        // replaceable.
        return (element is ElementSimple);
    }

    public ElementList findTopElements(Predicate<IElement> predicate)
	{
        // Collects every top element passing the predicate, or all of them for a null predicate,
        // in active-cell order without stopping early.
        var foundElements = new ElementList(81); // start guessing very large
        ForEachTop((element) => {
			if (predicate == null || predicate(element))
			{
				foundElements.Add(element);
			}
            return true;
        });
        return foundElements;
    }
    
	/**
	 * Get <code>max</code> number of random top elements that match the <code>predicate</code> predicate.
	 */
	public ElementList findTopElements(int max, Predicate<IElement> predicate)
	{
		ElementList foundElements = new ElementList(81); // start guessing very large
		ElementList predefinedElements = findTopElements(predicate);
		// Draws random elements without replacement until max are taken or the pool is empty; with
		// five candidates and max 3, three distinct elements come back in random order, and a max
		// of zero or less returns an empty list.
		while(predefinedElements.Count > 0 && foundElements.Count < max)
		{
			int index = UnityEngine.Random.Range(0, predefinedElements.Count);
			IElement foundElement = predefinedElements.ElementAt(index);
			if(foundElement != null)
			{
				foundElements.Add(foundElement);
				predefinedElements.RemoveAt(index);
			}
		}
		predefinedElements.Clear();
		return foundElements;
	}

    public static Vector2[] Directions { get { return directionSet; } }

    public IElement FindNextReplaceableElement(CellRC rc)
    {
        return VisitNextElement(rc, AssertReplaceableElement);
    }

    public IElement VisitNextElement(CellRC rc, Predicate<IElement> visit)
    {
        IElement foundElement = null;
        //random order
        var directions = (Vector2[])directionSet.Clone();
        Shuffle(directions);
        foreach (Vector2 direction in directions)
        {
            var nextRC = (CellRC)((Vector2)rc + direction);
            IElement element = getElement(nextRC, ElementLayer.TOP);
            if (element != null && visit != null && visit(element))
            {
                foundElement = element;
                break;
            }
        }
        return foundElement;
    }
    
    //accepts a visitor(mechanic) and visits the 4 cells adjacent to base cell
    public void AcceptNextToCell(ElementVisitorInterface visitor, CellHolder cell)
    {
        // The copy keeps the given holder's layer; only the position changes per direction, so
        // neighbours are looked up on that same layer.
        var nextCell = cell;
        foreach (Vector2 direction in directionSet)
        {
            nextCell.rc = (CellRC)((Vector2)cell.rc + direction);
            IElement element = getElement(nextCell);
            if (element != null)
            {   
                element.Accept(visitor);
            }
        }
    }

    public ElementList findReplaceableElements()
    {
        return findTopElements(AssertReplaceableElement);
    }

    public ElementList findReplaceableElements(int max)
    {
        return findTopElements(max, AssertReplaceableElement);
    }

    [Inject] public MechanicSpreadingGrass mechanicSpreadingGrass { get; set; }

	// Visits the grid elements applying a match hit
    public void HitCells(IEnumerable<CellRC> cellsList, object sender, ElementActivity activity = null)
	{
        // All qualifying elements are marked active and added to the activity first, and only then
        // hit through HitActiveElements, which hits those still active. Elements already active,
        // or with an off-board position, are skipped.
        if(cellsList == null || cellsList.Count() == 0) return;

        ElementList cellElements = new ElementList();
        foreach (var cell in cellsList)
		{
            var element = getTopElement(cell);
			if (element != null && element.IsPassive() && hasCell(element.RC))
			{
				element.SetElementActive();
				if (activity != null)
				{
					activity.Add(element);
				}
                cellElements.Add(element);
			}
		}

        HitActiveElements(cellElements, sender);
	}

	/**
	 * Hit a specific cell
	 */
	public void HitCell(CellHolder cellHolder, object sender = null, ElementActivity activity = null)
	{
		// Unlike HitCells, the element is looked up on the holder's own layer and hit right after
		// being activated.
		IElement element = getElement(cellHolder);
		if(element != null && element.IsPassive() && hasCell(element.RC))
		{
			element.SetElementActive();
			if(activity != null) activity.Add(element);
			element.hit(sender);
		}
	}

	/// Determines if this grid has any elements moving or interacting currently..
    public bool IsIdle() { return (activityReferenceCount == 0); }

    /// Marks a grid as active so that it will run through its completion actions when it becomes idle again.
    public void BeginActivity(IElement element = null) { ++activityReferenceCount; }

    /// Marks a grid as idle and potentially in need of completion steps
    public void EndActivity(IElement element = null)
	{
        // The element is passed to the activity list's Complete on every call, whether or not the
        // count reaches zero.
        --activityReferenceCount;
        elementActivityList.Complete(element);
	}

    // Passes an elementvisitor (like mechanics) to only the grids top most level elements
    public void TopElementsAccept(ElementVisitorInterface elementVisitor)
    {
        // Visits in active-cell order, so an element covering several cells is visited once per
        // covered cell.
        if (elementVisitor == null) return;

        List<Cell> cells = getActiveCells();
        for(int i=0, c=cells.Count(); i<c; i++){
            Cell cell = cells.ElementAt(i);
            if(cell != null){
                var element = getTopElement(cell);
                if (element != null){
                    element.Accept(elementVisitor);
                }
            }
        }
    }

	public void Accept(CellVisitorInterface cellVisitor)
	{
	    // Only existing cells are visited, in active-cell order.
	    if (cellVisitor == null) return;

        List<Cell> cells = getActiveCells();
        for( int i=0, c=cells.Count(); i<c; i++){
            Cell cell = cells.ElementAt(i);
            if(cell != null){
                cell.Accept(cellVisitor);
            }
        }
	}
    // Passes an elementvisitor to every element in the Grid.
    public void Accept(ElementVisitorInterface elementVisitor)
    {
        // Walks the token map, so each element is visited once regardless of size; elements taken
        // off the board but still in the map have an invalid holder and are skipped.
        if (elementVisitor == null) return;

        for( int i=0, t=elementByTokenMap.Count(); i<t; i++){
            IElement element = elementByTokenMap.ElementAt(i).Value;
            if (element != null){
                if(element.Holder.IsValid()){
                    element.Accept(elementVisitor);
                }
            }
        }
    }

    public bool ContainsElement(IElement element)
    {
        // Membership is judged by the element's own holder, not by a lookup in the maps.
        return (element != null && element.Holder.IsValid());
	}

    public bool AssertClearableCell(Cell cell)
    {
        bool result = false;
        // An existing empty cell is clearable and a hole is not; otherwise the top element
        // decides.
        if (cell != null)
        {
            IElement element = getTopElement(cell);
            result = (element == null || AssertClearableElement(element));
        }
        return result;
    }

    public bool AssertClearableElement(IElement element)
	{
        // The listed blocker types are never clearable, and neither is a null element.
        return (element != null &&
            element.Type != ElementType.BLOCKER_STONE_HEAD &&
            element.Type != ElementType.BLOCKER_DJEMBE_DRUM &&
			element.Type != ElementType.CLAM &&
			element.Type != ElementType.ICE_GENERATOR &&
            element.Type != ElementType.CACTUS &&
            element.Type != ElementType.GEYSER);
	}

    public bool IsEnabled()
    {
        return (disableRetains == 0);
    }

    public void RetainDisabled(bool value = true)
    {
        // true adds one retain and false removes one without going below zero; two retains and one
        // release leave 1, so the grid stays disabled. The view is told the resulting state and
        // the player's move count on every call.
        disableRetains = Math.Max(0, (value) ? ++disableRetains : --disableRetains);
        viewInterface.OnGridEnabled(IsEnabled(), (int)player.Moves);
    }

    public void Shuffle<T>(IList<T> list)
    {
        // Fisher-Yates shuffle in place: Unity's integer Random.Range excludes the maximum, so k
        // lies in 0 to n-1 and is swapped into the last unshuffled slot; with 3 items, k is drawn
        // from 0..2 and then from 0..1.
        int n = list.Count;
        while (n > 1)
        {
            int k = UnityEngine.Random.Range(0, n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public void DeleteElement(IElement element)
	{
        if(element != null){
            // Elements with an invalid token are ignored. Otherwise the element leaves the cell
            // map, then the token map, and only then is told its removal is complete.
            if ( element.Token.isValid()) {
                RemoveElement(element);
                elementByTokenMap.Remove(element.Token);
                element.OnRemoveComplete();
            }
        }
	}
	
	// silently removes element without completing or informing existing element
    public void RemoveElement(IElement element)
	{
        // Mirrors the covering loop of setElement from the element's current holder, removing each
        // existing covered holder, then sets the holder to Undefined so ContainsElement becomes
        // false; the token entry is kept.
        if (element != null && hasCell(element.RC))
        {
            ElementSize elementSize = element.Size;
            Vector2 offset = Vector2.zero;
            while (offset.y < elementSize.height)
            {
                offset.x = -elementSize.width + 1;
                while (offset.x <= 0)
                {
                    CellHolder otherCell = element.Holder;
                    otherCell.rc = (CellRC)((Vector2)otherCell.rc + offset);
                    if (getCell(otherCell.rc) != null)
                    {
                        elementByCellMap.Remove(otherCell);
                    }
                    offset.x ++;
                }
                offset.y ++;
            }
            element.SetCellHolder(CellHolder.Undefined);
        }
	}
	
    /// <summary>
    /// Next key handed out by AddMechanic; it only grows, so later mechanics sort after earlier
    /// ones.
    /// </summary>
    private int nextMechanicListKey;

    private const int FIRST_MECHANIC_KEY = 0;
    private const int LAST_MECHANIC_KEY = 100;
    private const int CELL_TRACK_MECHANIC_KEY = 99;
    private const int PIRATE_MECHANIC_KEY = 100;

	//handle deferred hit 
    public void SetElementActionComplete(Token elementToken)
	{
        // Unknown tokens are ignored.
        IElement element = getElement(elementToken);
        if(element != null) element.SetActionComplete();
	}
	
	/**
	 * Loops through the grid looking for matches. If any matches are present
	 * they are hit.
	 */
    public void HitAllMatches()
    {
        // Each match the finder reports goes to TryHitCombination in turn, which skips any whose
        // elements are not all passive at that moment.
        var matchList = elementMatchesFinder.FindAll(null);
        if (matchList != null)
        {
            foreach(var matches in matchList)
				TryHitCombination(matches);
        }
    }
    
    //find row and column match
    private void TryHitCombination(ElementMatches matches)
    {
        // Nothing happens unless every matched element was passive and on the board;
        // SetCombinationActive then marks them all active.
        if (SetCombinationActive(matches))
        {
            scoreMeter.score(matches);
            // Log as activity against the grid
            ElementActivity elementActivity = elementActivityList.Create("Matches");
            ElementActivity cellActivity = elementActivityList.Create("Matches Cause");
            CellRCList hitCellRCList = new CellRCList(10);
            ElementList nonJellyChainList = new ElementList(2);
            //remove jelly chain pieces - cannot be spawned
            foreach (IElement element in matches)
			{
                if (!(element is ElementJellyChain)) nonJellyChainList.Add(element);
                // Matched positions are recorded first so the neighbour pass below never targets a
                // matched cell.
                hitCellRCList.Add(element.RC);
                elementActivity.Add(element);
            }
			
			ElementList neighbourHitList = new ElementList(10);
			
            // Only neighbours of non-jelly-chain pieces are hit. Each in-bounds neighbour position
            // is recorded once, so a cell bordering two matched pieces is handled once; passive
            // elements there are activated now but hit only at the end.
            foreach (var element in nonJellyChainList)
            {
                foreach (Vector2 direction in Directions)
                {
                    CellRC cellRC = (CellRC)((Vector2)element.RC + direction);
                    if (hasCell(cellRC) && !hitCellRCList.Contains(cellRC))
                    {
                        hitCellRCList.Add(cellRC);
                        IElement hitElement = getTopElement(cellRC);
                        if (hitElement != null && hitElement.IsPassive())
                        {
                            hitElement.SetElementActive();
                            cellActivity.Add(hitElement);
							neighbourHitList.Add(hitElement);
                        }
                    }
                }
            }
            // Order matters: grass spreads and matched elements are hit before the booster
            // replaces one of them, and neighbours are hit last, after the booster is on the
            // board.
            SpreadGrass(matches, matches);
            HitActiveElements(matches, matches);

            IElement booster = CreateBooster(matches);
            if (booster != null)
			{
                // The booster takes the place of the non-jelly-chain element with the largest
                // Inactivated value; OrderBy is stable, so on a tie the one latest in match order
                // is chosen.
                IElement boosterElement = nonJellyChainList.OrderBy(e=>e.Inactivated).Last();
                CellHolder boosterCell = boosterElement.Holder;
                RemoveElement(boosterElement);
                setElement(booster, boosterCell);
                booster.SetElementActive();
                elementActivity.Add(booster);
                
                // The view receives the tokens of every non-jelly-chain matched element, including
                // the one just replaced, together with the booster's data.
                var ids = nonJellyChainList.Select(e => e.Token);
                var data = booster.toElementData();
                viewInterface.elementTransformingStart(ids, data);
            }
			HitActiveElements(neighbourHitList, matches);
        }
    }
	
    /// Visits an element list applying a match hit
    public void HitActiveElements(IEnumerable<IElement> elementList, object sender)
	{
        // Only elements still active and on the board are hit, each with the given sender.
        if(elementList != null && elementList.Count() > 0) {
            // hit the active elements
            foreach (var element in elementList)
			{
                if (element != null && element.IsActive() && hasCell(element.RC))
                {
                    element.hit(sender);
                }
            }
        }
	}
	
    /**
     * If match amounts to something boost-worthy, try to create a new boost
     * element
     */
    private IElement CreateBooster(ElementMatches matches)
    {
        IElement element = null;
        int matchCount = matches.Count;
        // Fewer than four matched elements never make a booster. The first rule that fits wins: 4
        // vertical gives a horizontal stripe, 4 horizontal a vertical stripe, a tee or L of up to
        // 6 a square booster, a square shape a flyer, and anything else, such as 5 in a line or a
        // tee of 7, a super color booster, so boosterType never stays NONE here.
        if (matchCount >= 4)
        {
            BoosterType boosterType = BoosterType.NONE;
            if (matchCount == 4 && matches.Shape == MatchShape.VERTICAL)
			{
                boosterType = BoosterType.STRIPE_HORIZONTAL;
            }
            else if (matchCount == 4 && matches.Shape == MatchShape.HORIZONTAL)
            {
                boosterType = BoosterType.STRIPE_VERTICAL;
            }
            else if (matchCount <= 6 && matches.Shape == MatchShape.TEE_SHAPE)
            {
                boosterType = BoosterType.SQUARE;
            }
            else if (matchCount >= 4 && matches.Shape == MatchShape.SQUARE)
            {
                boosterType = BoosterType.FLYER;
            }
            else if (matchCount <= 6 && matches.Shape == MatchShape.L_SHAPE)
            {
                boosterType = BoosterType.SQUARE;
            }
            else
            {
                boosterType = BoosterType.SUPER_COLOR;
            }

            if (boosterType != BoosterType.NONE)
            {
                element = elementCreator.createBooster(boosterType);
                //set color from available element
                if (element is ElementBoosterSuperColor)
                {
                    // The super color booster takes the color of the first colorable element in
                    // the match.
                    var colorable = matches.Where(e => e is IElementColorable).First() as IElementColorable;
                    ((element as ElementBoosterSuperColor)).Color = colorable.Color;
                }
            }
        }
        return element;
    }

    /**
     * If the elements are all passive we indicate the matches are an action
     * and the elements are active
     */
    private bool SetCombinationActive(ElementMatches matches)
	{
        bool result = false;
        if(matches != null && matches.Success){
            int passiveCount = 0;
            foreach (IElement element in matches)
			{
                // Counting stops at the first element that is active or off the board, so
                // passiveCount falls short of the total; for three elements with the second
                // already active, passiveCount is 1 and nothing is activated.
                if (element.IsPassive() && hasCell(element.RC)) {
                    passiveCount++;
                }else{
                    break; 
                }
            }
            if (passiveCount == matches.Count()) {
                foreach (IElement element in matches)
                {
                    element.SetElementActive();
                }
                result = true;
            }

        }
        return result;
	}
	
    // Placed grass around elements & cells by visitors.
    public void SpreadGrass(IEnumerable<IElement> source, IEnumerable<IElement> destination)
	{
        mechanicSpreadingGrass.Spread(source, destination);
	}

	public void SpreadGrass(CellRC source, IEnumerable<IElement> destination)
	{
		mechanicSpreadingGrass.Spread(source, destination);
	}

    public void ReleaseAllMechanics()
    {
		// Mechanics are released only while no activity is outstanding, in the order they were
		// added.
		if(IsIdle()){
	        for(int i=0, mechanicCount=mechanicList.Count; i<mechanicCount; ++i)
	        {
	            MechanicInterface mechanic = mechanicList.Values[i];
	            if(mechanic != null)
	            {
	                mechanic.release();
	            }
	        }
		}
    }

    public void AddMechanic(MechanicInterface mechanic)
    {
        // The same mechanic instance is never added twice; each new one takes the next key.
        if (mechanic != null && !mechanicList.ContainsValue(mechanic))
        {
            mechanicList.Add(nextMechanicListKey++, mechanic);
        }
    }

    public MechanicSpawnableInterface findSpawnableMechanic(ElementType expectedElementType)
	{
        MechanicSpawnableInterface foundMechanic = null;
        for(int i=0, mechanicCount=mechanicList.Count; i<mechanicCount; ++i){
            // Non-spawnable mechanics are skipped; the earliest added mechanic with the requested
            // element type is returned, or null.
            MechanicSpawnableInterface mechanic = mechanicList.Values[i] as MechanicSpawnableInterface;
            if (mechanic != null && mechanic.ElementType == expectedElementType)
			{
                foundMechanic = mechanic;
                break;
            }
        }
	    return foundMechanic;
	}

    public void clearSpawnableMechanics()
	{
        for (int i=0, mechanicCount=mechanicList.Count; i<mechanicCount; ++i)
		{
            var mechanic = (mechanicList.Values[i] as MechanicSpawnableInterface);
            if (mechanic != null) mechanic.clear();
        }
	}
	
    public IElement Spawn(SpawningBorder border, float chance, CellRC rc)
    {
        IElement spawnedElement = null;
        // Only mechanics enabled through setMechanicEnabled are asked, in enabling order; the
        // first non-null spawn wins, and null is returned when none can spawn at this border.
        if (spawningMechanics.Count() > 0)
		{
            foreach (var mechanic in spawningMechanics)
			{
                if (mechanic != null && mechanic.CanSpawn(border))
				{
                    spawnedElement = mechanic.Spawn(rc, chance);
                    if (spawnedElement != null)
					{
                        break;
                    }
                }
            }
        }
        return spawnedElement;
    }

    private List<MechanicSpawnableInterface> spawningMechanics;

    public void setMechanicEnabled(MechanicSpawnableInterface mechanic, bool enable = true) {
        // Enabling does not check for duplicates, so enabling twice lists the mechanic twice, and
        // one disable removes only one occurrence.
        if (mechanic != null) {
            if (enable) {
                spawningMechanics.Add(mechanic);
            } else {
                spawningMechanics.Remove(mechanic);
            }
        }
    }
}
