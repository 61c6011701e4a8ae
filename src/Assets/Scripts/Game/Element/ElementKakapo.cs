/*
 * Kakapo element with one of three colors that is left out of shuffling and unaffected by hits.
 * Its color resets to MAGENTA on each reuse, is written into the serialized color field, and is
 * part of its goal descriptor, so goals count each color separately.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementKakapo: ElementAbstract
{
    public enum Color: int { MAGENTA = 0, BLUE = 1, TEAL = 2 }
    public const Color DEFAULT_COLOR = Color.MAGENTA;

    Color color;

    public ElementKakapo(): base(ElementType.KAKAPO)
    {
        color = Color.MAGENTA;
    }

    [Inject(ElementType.KAKAPO)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicKakapoFeather mechanic { get; set; }

    public override bool IsShuffling { get { return false; } }

    public override void onInstantiated()
    {
        base.onInstantiated();
        color = Color.MAGENTA;
    }

    /// <summary>
    /// Returns false so hits leave the kakapo untouched.
    /// </summary>
    protected override bool onHit(object sender) { return false; }

    public Color GetColor()
    {
        return color;
    }

    public void SetColor(Color newColor)
    {
        if (color != newColor) { color = newColor; }
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)color;

        return data;
    }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)color); } }
}
