/// <summary>
/// A resistible grid element that can hold one spider and keeps a two-way link to it. SetSpider
/// stores the spider and calls its SetPlank with this plank, and detaching calls SetPlank(null) on
/// both sides. While the plank still has charge or holds no spider, hits go to the base resist
/// logic. Once the charge is zero and a spider is inside, resist swaps the plank for the spider in
/// the same holder. The spider is saved as the child record of the plank's element data, and the
/// link is broken when removal completes.
/// </summary>
public sealed class ElementSpiderPlank : ElementResistibleAbstract
{
    public const byte MAX_CHARGE = 2;

    private ElementSpider spider;

    public ElementSpiderPlank() : base(ElementType.SPIDER_PLANK, MAX_CHARGE)
    {
        spider = null;
    }

    [Inject(ElementType.SPIDER_PLANK)]
    public override strange.extensions.pool.api.IPool elementPool { get; set; }

    // ------------------------------------------------------------------
    // Plank/spider coupling.
    // ------------------------------------------------------------------
    public bool ContainsSpider(ElementSpider testSpider = null)
    {
        // With no argument this asks whether any spider is held; with an argument it asks whether
        // that exact instance is held. An empty plank returns false either way.
        return (spider != null) && ((testSpider == null) || (spider == testSpider));
    }

    public ElementSpider GetSpider()
    {
        return spider;
    }

    /// <summary>
    /// Only two transitions happen: detaching (spider held, null argument) and attaching (no
    /// spider, non-null argument). Replacing one spider with another, or passing null to an empty
    /// plank, changes nothing, and true is returned only for a successful attach.
    /// </summary>
    public bool SetSpider(ElementSpider newSpider = null)
    {
        var retval = false;

        if ((spider != null) && (newSpider == null))
        {
            spider.SetPlank(null);
            spider = null;
        }
        else if ((spider == null) && (newSpider != null))
        {
            spider = newSpider;
            spider.SetPlank(this);
            retval = true;
        }

        return retval;
    }

    // ------------------------------------------------------------------
    // Hit / damage behaviour.
    // ------------------------------------------------------------------
    protected override bool resist(IElement activator = null)
    {
        // When the plank has no charge left and holds a spider, the
        // spider is released onto the grid in place of the plank.
        var retval = true;

        // Charge is checked first, so a plank starting at charge 2 absorbs hits through the base
        // logic until it reaches 0, and only a later hit frees the spider.
        if ((spider == null) || (GetCharge() > 0))
            retval = base.resist(activator);
        else
        {
            // The spider and holder are read into locals so they are still available after the
            // plank is cleared and taken off the grid.
            var popSpider = spider;
            var holder    = Holder;

            clear(false);

            grid.RemoveElement(this);
            // The spider takes the plank's former holder and is activated; the plank's view token
            // is then cleared and the plank is scored.
            grid.setElement(popSpider, holder);

            popSpider.SetElementActive();

            viewInterface.ClearElement(Token);
            scoreMeter.score(this, true);

            retval = false;
        }

        return retval;
    }

    public override ElementData toElementData()
    {
        var elementData = base.toElementData();

        // Only a held spider is saved, as the child entry of this plank's data; an empty plank
        // leaves child as the base set it.
        if (spider != null)
            elementData.child = (ElementChildData)spider.toElementData();

        return elementData;
    }

    public override void OnRemoveComplete()
    {
        base.OnRemoveComplete();

        // Both sides of the link are reset so the plank and spider no longer refer to each other
        // after removal.
        if (spider != null)
        {
            spider.SetPlank(null);
            spider = null;
        }
    }
}
