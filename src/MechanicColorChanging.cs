/// <summary>
/// Spawns color-changing elements from the top border with an optional color, and always passes
/// true to the base when spawning is set. On retain it retains each color-changer that is not yet
/// retained and is still the grid's element for its token. On release it releases those that are
/// retained, passive and still on the grid, and then runs the base release.
/// </summary>
public sealed class MechanicColorChanging : MechanicSpawnableAbstract
{
    public MechanicColorChanging() : base(ElementType.COLOR_CHANGING, SpawningBorder.TOP)
    {

    }

    public override IElement createElement()
    {
        return createElement(ElementColor.NONE);
    }

    public IElement createElement(ElementColor color)
    {
        IElement    element = base.createElement();

        elementCreator.EnsureElementColor(element, color);

        return      element;
    }

    protected override void    SetSpawningEnabled(bool value=true)
    {
        base.SetSpawningEnabled(true);
    }
    
    protected override bool onRetain()
    {
        for (int i = 0; i < Elements.Count; ++i)
        {
            var element = Elements[i] as ElementColorChanging;

            if (element != null)
            {
                if (!element.Retain && grid.getElement(element.Token) == element)
                    element.retain();
            }
        }

        return base.onRetain();
    }

    protected override void    onRelease()
    {
        for(int i = 0; i < Elements.Count; ++i)
        {
            var element = Elements[i] as ElementColorChanging;

            if (element != null)
            {
                if (element.Retain && element.IsPassive() && grid.getElement(element.Token) == element)
                    element.release();
            }
        }

        base.onRelease();
    }
}
