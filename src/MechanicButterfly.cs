/// <summary>
/// Runs the butterfly turn. On each release it first moves every butterfly upward, then spawns new
/// butterflies in the bottom cells of spawnable columns, then activates each element that has a
/// route so the view can animate the moves. Moves and spawns are recorded as points in the shared
/// route map. clear removes butterflies that have reached the top cell of their column and were not
/// moved this turn, flying them off the board. onRetain resets the moved set and keeps the mechanic
/// active only while butterflies exist or the concurrent limit is above zero.
/// </summary>
public sealed class MechanicButterfly : MechanicSpawnableAbstract
{
    /// <summary>
    /// Holds the butterflies moved during the current release, so that one arriving at the top is
    /// not removed by clear in the same turn; it is emptied in onRetain.
    /// </summary>
    ElementList          movedButterflies   = new ElementList();

    public MechanicButterfly() : base(ElementType.BUTTERFLY, SpawningBorder.BOTTOM)
    {
    }

    [Inject]
    public ElementRouteMap elementRouteMap
    { get; set; }

    [Inject]
    public ElementActivityList elementActivityList
    { get; set; }

    public IElement createElement(ElementColor color)
    {
        IElement    element = base.createElement();

        elementCreator.EnsureElementColor(element, color);

        return      element;
    }

    public override IElement createElement()
    {
        // that's a default color
        return createElement(ElementColor.NONE);
    }

    /// <summary>
    /// A butterfly quits only when it is on the grid, was not moved this turn, and its holder
    /// equals its column's top cell.
    /// </summary>
    bool CheckElementOnQuit(IElement element)
    {
        bool    retval  =false;
        
        if (!movedButterflies.Contains(element) && grid.ContainsElement(element))
        {
            var holder  = grid.GetColumnTopCell (element.RC.column);

            retval      = element.Holder == holder;
        }

        return retval;
    }

    public override void    clear()
    {
        ElementList     quitElements    = new ElementList();

        // The index advances only when nothing is removed, so the element that shifts into slot i
        // after RemoveAt is still checked.
        for (int i = 0; i < Elements.Count; )
        {
            IElement element = Elements[i];

            if (CheckElementOnQuit(element))
            {
                quitElements.Add(element);
                Elements.RemoveAt(i);
            }
            else
                ++i;
        }

        if (0 < quitElements.Count)
        {
            foreach (IElement element in quitElements)
            {
                // Each quitting butterfly has already left Elements; it is activated, taken off
                // the grid and handed to the view's fly-away animation.
                element.SetElementActive();

                grid.RemoveElement(element);

                viewInterface.FlyAwayElement(element.Token);
            }

            quitElements.Clear();
        }
    }

    protected override bool onRetain()
    {
        movedButterflies.Clear();

        // Returns false if the base declines, or if no butterflies remain and the concurrent limit
        // is zero.
        return (base.onRetain() && (0 < Elements.Count || 0 < getConcurrentLimit()));
    }

    private  void    SpawnElements()
    {
        // One roll is shared by all columns in this pass, so every column's Spawn call receives
        // the same chance value.
        float   chance  = UnityEngine.Random.Range(0.0f, 1.0f);

        for (int i = 0, imax = grid.ColumnCount; i < imax; ++i)
        {
            if (IsColumnSpawnable(i))
            {
                IElement    spawnedButterfly    = null;
                CellHolder  holder              = grid.GetColumnBottomCell(i);
                IElement    currentElement      = grid.getElement(holder);

                //cases: 1) currentElement == null
                //       2) currentElement != null && it is a non movable element, skip it
                //       3) currentElement != null && it is a movable and not matchable element then replace element
                //       4) currentElement != null && it is a movable and matchable element then replace element


                if (currentElement != null && !grid.AssertReplaceableElement(currentElement))
                    continue;


                // Spawning repeats until a butterfly that forms no match is obtained, and a null
                // from Spawn ends the attempt for this column. For an empty cell, the butterfly is
                // placed before the match test and removed again if it matches. For an occupied
                // cell, the test is given the current element instead of placing the butterfly.
                while (spawnedButterfly == null)
                {
                    spawnedButterfly    = Spawn(holder.rc, chance);

                    if (spawnedButterfly == null)
                        break;

                    bool    hasMatches  = false;

                    if (currentElement != null)
                        hasMatches = grid.HasMatches (spawnedButterfly, currentElement);
                    else
                    {
                        grid.setElement (spawnedButterfly, holder);
                        hasMatches = grid.HasMatches (spawnedButterfly, null);
                    }

                    if(hasMatches)
                    {
                        grid.RemoveElement (spawnedButterfly);
                        spawnedButterfly = null;
                    }
                }

                // The replaced element is removed from the grid, deleted from the view and dropped
                // from the route map before the butterfly takes its cell.
                if (spawnedButterfly != null)
                {
                    if (currentElement != null)
                    {
                        grid.RemoveElement(currentElement);
                        viewInterface.DeleteElement(currentElement.Token);
                        elementRouteMap.RemoveElementRoute(currentElement);
                        grid.setElement(spawnedButterfly, holder);
                    }

                    // Rows grow downward (the upward walk in TryRouteElement decrements row), so
                    // the route points run from one row below the bottom cell into the spawn cell.
                    CellHolder     downHolder   = holder;
                    ++downHolder.rc.row;

                    elementRouteMap.addRoutePoint(spawnedButterfly, downHolder);
                    elementRouteMap.addRoutePoint(spawnedButterfly, holder);
                }
            }
        }
    }

    private  void    MoveElements()
    {
        // Only ElementButterfly instances are routed; a successful route adds the butterfly to the
        // moved set, so clear leaves it on the board this turn.
        for (int i = 0, imax = Elements.Count; i < imax; ++i)
        {
            var butterfly   = Elements[i] as ElementButterfly;

            if (butterfly != null && TryRouteElement (butterfly))
                movedButterflies.Add(butterfly);
        }
    }

    override protected void    onRelease()
    {
        // Existing butterflies move before spawning, so the spawn pass sees the bottom cells as
        // they are after this turn's moves.
        base.onRelease();

        MoveElements();
        SpawnElements();

        bool    isStepDone  = false;

        // Every route entry with an element is activated, and if any was, the view is told that
        // elements moved.
        for(int i = 0, imax = elementRouteMap.Count(); i < imax; ++i)
        {
            ElementRouteMap.ElementRouteData    route   = elementRouteMap.getElementRoute(i);

            if (route.element != null)
            {
                route.element.SetElementActive();
                isStepDone = true;
            }
        }

        if (isStepDone)
            viewInterface.onElementMoved(false);
    }

    /// <summary>
    /// Walks upward from the cell above the butterfly, skipping rows with no cell. An empty cell
    /// gets the butterfly moved into it, and a movable element is swapped with it, with route
    /// points recorded for both. A failed move or swap keeps the walk going. An unmovable element
    /// ends the walk with only the butterfly's current point recorded, and this still counts as
    /// routed. The result is false if the butterfly is off the grid or the walk passes the top row.
    /// </summary>
    private bool    TryRouteElement(IElement butterfly)
    {
        bool    retval  = false;

        if (grid.ContainsElement(butterfly))
        {
            CellRC      rc      = butterfly.RC.up;

            while (!retval && grid.hasCell(rc))
            {
                var     cell    = grid.getCell(rc);

                if (cell != null)
                {
                    IElement    element = grid.getElement (cell.RC, butterfly.Layer);

                    if (element == null)
                    {
                        retval = grid.moveElement (butterfly, new CellHolder (rc, butterfly.Layer));

                        if (retval)
                            elementRouteMap.addRoutePoint (butterfly);
                    }
                    else if (element is IElementMovable)
                    {
                        retval = grid.swapElement (butterfly, element);

                        if (retval)
                        {
                            elementRouteMap.addRoutePoint (butterfly);
                            elementRouteMap.addRoutePoint (element);
                        }
                    }
                    else
                    {
                        elementRouteMap.addRoutePoint (butterfly);
                        retval = true;
                    }
                }

                --rc.row;
            }
        }

        return retval;
    }
}
