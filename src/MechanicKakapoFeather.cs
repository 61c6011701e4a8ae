/// <summary>
/// Spawns kakapo feathers from the top border and separately manages kakapos, which come from their
/// own pool and are kept in a group. FindKakapo tries kakapos in random order until one can be
/// routed upward, recording the moves in the shared route map. clear removes each kakapo that sits
/// in the top cell of its column, activating and clearing it.
/// </summary>
public sealed class MechanicKakapoFeather : MechanicSpawnableAbstract
{
    /// <summary>
    /// Holds only kakapos made by CreateKakapo; feathers live in the base Elements list.
    /// </summary>
    ElementList kakapoGroup = new ElementList();

    public MechanicKakapoFeather() : base(ElementType.KAKAPO_FEATHER, SpawningBorder.TOP)
    {
    }

    [Inject(ElementType.KAKAPO)]
    public strange.extensions.pool.api.IPool kakapoPool
    { get; set; }

    [Inject]
    public ElementRouteMap elementRouteMap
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

    public IElement CreateKakapo(ElementKakapo.Color color)
    {
        ElementKakapo   kakapo  = (kakapoPool.GetInstance() as ElementKakapo);

        if(kakapo != null)
        {
            kakapo.SetColor(color);
            // A null from the pool is returned without being added to the group.
            kakapoGroup.Add(kakapo);
        }

        return kakapo;
    }

    /// <summary>
    /// There is no moved-this-turn exclusion here: any kakapo on the grid that sits in its column's
    /// top cell quits.
    /// </summary>
    bool CheckKakapoOnQuit(IElement element)
    {
        bool retval = false;

        if(grid.ContainsElement(element))
        {
            var holder = grid.GetColumnTopCell(element.RC.column);

            retval = (element.Holder == holder);
        }

        return retval;
    }

    public override void    clear()
    {
        ElementList quitElements = new ElementList();

        // The index moves on only when nothing was removed, so the element shifted into slot i is
        // checked too.
        for (int i = 0; i < kakapoGroup.Count; )
        {
            IElement kakapo = kakapoGroup[i];

            if (CheckKakapoOnQuit(kakapo))
            {
                quitElements.Add(kakapo);
                kakapoGroup.RemoveAt(i);
            }
            else
                ++i;
        }

        if (0 < quitElements.Count)
        {
            quitElements.ForEach(e => { e.SetElementActive(); e.clear(); });
            quitElements.Clear();
        }
    }
    
    public IElement FindKakapo()
    {
        IElement   retval = null;

        if(0 < kakapoGroup.Count)
        {
            // Works on a copy so failed candidates can be dropped without touching the group. Each
            // failure removes that candidate, so with three kakapos at most three routes are tried
            // and null is returned if all fail.
            ElementList    kakapos  = new ElementList(kakapoGroup);

            while(retval == null && 0 < kakapos.Count)
            {
                int     index   = UnityEngine.Random.Range(0, kakapos.Count);
                IElement    kakapo  = kakapos[index];

                if (TryCreateKakapoRoute(kakapo))
                    retval = kakapo;
                else
                    kakapos.RemoveAt(index);
            }

            kakapos.Clear();
        }

        return retval;
    }

    /// <summary>
    /// Walks upward from the cell above the kakapo, skipping rows with no cell. It moves into the
    /// first empty cell, or swaps with the first movable element, recording route points, and a
    /// failed move or swap keeps the walk going. An unmovable element stops the walk with only the
    /// kakapo's point recorded, and this counts as success.
    /// </summary>
    bool TryCreateKakapoRoute(IElement kakapo)
    {
        bool retval = false;

        if (grid.ContainsElement(kakapo))
        {
            CellRC rc = kakapo.RC.up;

            while (!retval && grid.hasCell(rc))
            {
                var cell = grid.getCell(rc);

                if (cell != null)
                {
                    var element = grid.getElement(cell.RC, kakapo.Layer);

                    if (element == null)
                    {
                        retval = grid.moveElement(kakapo, new CellHolder(rc, kakapo.Layer));

                        if (retval)
                            elementRouteMap.addRoutePoint(kakapo);
                    }
                    else if (element is IElementMovable)
                    {
                        retval = grid.swapElement(kakapo, element);

                        if (retval)
                        {
                            elementRouteMap.addRoutePoint(element);
                            elementRouteMap.addRoutePoint(kakapo);
                        }
                    }
                    else
                    {
                        elementRouteMap.addRoutePoint(kakapo);
                        retval = true;
                    }
                }

                --rc.row;
            }
        }

        return retval;
    }
}
