/// <summary>
/// A substate-layer element that records, as bit flags, which of its four orthogonal neighbours on
/// the same layer are also spreading grass. Each time it is placed in a cell it checks the four
/// neighbours and marks the shared side on both itself and the neighbour, so both pieces know they
/// are joined. The flag set is saved as the charge value. CompleteChange only passes through to the
/// base when a side was added since the last placement or completion. Direct hits have no effect.
/// </summary>
public sealed class ElementSpreadingGrass : ElementAbstract
{
    /// <summary>
    /// Flags combine: grass joined above and on the left holds TOP|LEFT, which is saved as 1 + 4 =
    /// 5.
    /// </summary>
    [System.Flags]
    public enum KnitSide
    {
        NONE   = 0,
        TOP    = 1,
        BOTTOM = 2,
        LEFT   = 4,
        RIGHT  = 8,
    };

    private KnitSide knitSide;
    /// <summary>
    /// Set whenever a side is added, and reset after placement and after CompleteChange forwards to
    /// the base.
    /// </summary>
    private bool isModified;

    public ElementSpreadingGrass() : base(ElementType.SPREADING_GRASS)
    {
        knitSide = KnitSide.NONE;
    }

    [Inject]
    public MechanicSpreadingGrass mechanic { get; set; }

    [Inject(ElementType.SPREADING_GRASS)]
    public override strange.extensions.pool.api.IPool elementPool { get; set; }

    public override ElementLayer LayerDefault
    {
        get { return ElementLayer.SUBSTATE; }
    }

    public override void onInstantiated()
    {
        base.onInstantiated();

        // Both fields are reset on instantiation so a reused instance starts with no joined sides.
        knitSide   = KnitSide.NONE;
        isModified = false;
    }

    public override bool SetCellHolder(CellHolder newCellHolder)
    {
        bool retval = base.SetCellHolder(newCellHolder);

        // Neighbours are checked only when moving into the new holder succeeded.
        if (retval)
        {
            UpdateKnitSide();
            // Cleared after the scan, so sides this grass adds to itself on placement do not
            // trigger its own CompleteChange; only the neighbours that gained a side stay marked.
            isModified = false;
        }

        return retval;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();

        // The knit flags are stored in the charge field; for example, TOP|RIGHT is saved as 9.
        data.charge = (int)knitSide;

        return data;
    }

    private void AddKnitSide(KnitSide value)
    {
        // Sides are only ever added; nothing in this class removes a flag.
        knitSide |= value;
        isModified = true;
    }

    public override void CompleteChange()
    {
        if (isModified)
        {
            base.CompleteChange();

            isModified = false;
        }
    }

    private void UpdateKnitSide()
    {
        ElementSpreadingGrass neighbor;

        neighbor = grid.getElement(Holder.rc.up,    Holder.layer) as ElementSpreadingGrass;
        if (neighbor != null) { AddKnitSide(KnitSide.TOP);    neighbor.AddKnitSide(KnitSide.BOTTOM); }

        neighbor = grid.getElement(Holder.rc.down,  Holder.layer) as ElementSpreadingGrass;
        if (neighbor != null) { AddKnitSide(KnitSide.BOTTOM); neighbor.AddKnitSide(KnitSide.TOP);    }

        neighbor = grid.getElement(Holder.rc.left,  Holder.layer) as ElementSpreadingGrass;
        if (neighbor != null) { AddKnitSide(KnitSide.LEFT);   neighbor.AddKnitSide(KnitSide.RIGHT);  }

        neighbor = grid.getElement(Holder.rc.right, Holder.layer) as ElementSpreadingGrass;
        if (neighbor != null) { AddKnitSide(KnitSide.RIGHT);  neighbor.AddKnitSide(KnitSide.LEFT);   }
    }

    // Spreading grass is immune to direct hits.
    protected override bool onHit(object sender)
    {
        return false;
    }
}
