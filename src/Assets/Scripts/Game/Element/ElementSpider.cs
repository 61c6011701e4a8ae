/*
 * Spider blocker that rides on spider planks and is left out of shuffling. TryToMove hops it to
 * the plank the mechanic finds next to its current plank's cell. The hop happens only if that
 * plank's charge is at least the current one's. The planks' spider links and the view both follow
 * the move.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSpider: ElementResistibleAbstract
{
    ElementSpiderPlank plank;

    public ElementSpider(): base(ElementType.SPIDER, 0)
    {
        plank = null;
    }

    [Inject(ElementType.SPIDER)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicSpider mechanic { get; set; }

    public override bool IsShuffling { get { return false; } }

    public override void clear(bool visible = true)
    {
        if (mechanic.canClear(this)) { base.clear(visible); }
    }

    public void SetPlank(ElementSpiderPlank spiderPlank)
    {
        plank = spiderPlank;
    }

    bool HasPlank(out CellHolder plankHolder)
    {
        // The spider counts as having a plank only if the stored plank still lists it, so a stale
        // link does not count.
        bool hasPlank = plank != null && plank.ContainsSpider(this);
        plankHolder = hasPlank ? plank.Holder : CellHolder.Undefined;
        return hasPlank;
    }

    public void TryToMove()
    {
        if (plank != null && plank.ContainsSpider(this))
        {
            ElementSpiderPlank currentPlank = plank;
            ElementSpiderPlank nextPlank = mechanic.FindPlankNextToCell(currentPlank.Holder);
            // For example, a current plank at charge 2 and a next plank at charge 1 leave the
            // spider in place. Equal charges allow the move.
            if (nextPlank != null && nextPlank.GetCharge() >= currentPlank.GetCharge())
            {
                SetElementActive();

                currentPlank.SetSpider(null);
                nextPlank.SetSpider(this);

                viewInterface.SwapSpiderBetweenPlanks(currentPlank.Token, nextPlank.Token);
            }
        }
    }
}
