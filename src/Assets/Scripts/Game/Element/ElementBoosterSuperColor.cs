/*
 * Super-color booster element that holds an element color, can be moved, and is left out of
 * shuffling. After the pool hands it out, onInstantiated lets the element creator settle its
 * color. A hit from anything other than itself or a match group triggers the injected super-color
 * booster command.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementBoosterSuperColor: ElementAbstract, IBoostable, IElementColorable, IElementMovable
{
    public ElementBoosterSuperColor(): base(ElementType.BOOSTER_SUPER_COLOR)
    {
        BoosterType = BoosterType.SUPER_COLOR;
    }

    [Inject(ElementType.BOOSTER_SUPER_COLOR)]
    public override IPool elementPool { get; set; }

    [Inject(BoosterType.SUPER_COLOR)]
    public BoosterCommand booster { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    public BoosterType BoosterType { get; protected set; }

    public ElementColor Color { get; set; }
    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)Color); } }
    public override bool IsShuffling { get { return false; } }

    public override void onInstantiated()
    {
        base.onInstantiated();
        elementCreator.EnsureElementColor(this);
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)Color;

        return data;
    }

    public void activate(
        object activator = null,
        System.Nullable<CellRC> rc = null)
    {
        // The booster fires only while InState() is false. An activator that is not an IElement
        // reaches the command as null.
        if (!InState()) { booster.activate(this, activator as IElement); }
    }

    protected override bool onHit(object sender)
    {
        bool success = false;
        // A null sender counts as a hit. Because && binds tighter than ||, a non-null sender must
        // be neither this element nor an ElementMatches.
        if (sender == null || sender != this && !(sender is ElementMatches))
        {
            activate(); success = true;
        }

        return success;
    }
}
