/// <summary>
/// Spawns paper lantern lamps from the top border, always passes true to the base when spawning is
/// set, and forwards retain and release to every lamp; release does not call the base. Lamps are
/// created with a charge and a nullable color, and the charge-only overload passes a null color.
/// </summary>
public sealed class MechanicPaperLanternLamp : MechanicSpawnableAbstract
{
    public MechanicPaperLanternLamp() : base(ElementType.PAPER_LANTERN_LAMP, SpawningBorder.TOP)
    {

    }

    protected override void    SetSpawningEnabled(bool value = true)
    {
        base.SetSpawningEnabled(true);
    }

    protected override bool onRetain()
    {
        foreach (ElementPaperLanternLamp lamp in Elements)
            lamp.retain();

        return base.onRetain();
    }

    protected override void onRelease()
    {
        foreach (ElementPaperLanternLamp lamp in Elements)
            lamp.release();
    }

    public IElement createElement(ElementPaperLanternLamp.Color? color, int charge)
    {
        ElementPaperLanternLamp    element = (base.createElement(charge) as ElementPaperLanternLamp);

        if (element != null)
            element.SetColor(color);

        return element;
    }

    public override IElement createElement(int charge)
    {
        return createElement(null, charge);
    }
}
