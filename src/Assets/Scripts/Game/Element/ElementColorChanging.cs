/*
 * Simple element whose color is swapped when it is released from retention. The color chosen
 * earlier as nextColor becomes the current color, and a new nextColor is drawn. nextColor reaches
 * the view through the option field of the serialized data. Clearing and removal go through the
 * color-changing mechanic.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementColorChanging: ElementSimpleAbstract
{
    ElementColor nextColor;

    public ElementColorChanging(): base(ElementType.COLOR_CHANGING) {}

    [Inject(ElementType.COLOR_CHANGING)]
    public override IPool elementPool { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    [Inject]
    public MechanicColorChanging mechanic { get; set; }

    public bool Retain { get; private set; }

    public override void onInstantiated()
    {
        base.onInstantiated();

        nextColor = ElementColor.NONE;
        Retain = false;
    }

    public void retain()
    {
        if (!Retain) { Retain = true; }
    }

    public void release() { if (Retain) { Retain = false; resetColor(); } }

    void resetColor()
    {
        // EnsureColor turns the stored nextColor into the current color. On the first release
        // nextColor is still NONE, as set by onInstantiated.
        Color = elementCreator.EnsureColor(nextColor);

        const int SAFETY_MAX_ATTEMPTS = 6;
        // Redraws up to six times until nextColor is set and differs from Color. If all six draws
        // fail, the last draw is kept even if it equals Color.
        for (int i = SAFETY_MAX_ATTEMPTS; i > 0 && (nextColor == ElementColor.NONE || nextColor == Color); --i)
        {
            nextColor = elementCreator.RandomColor();
        }

        SetElementActive();
        CompleteChange();
    }

    public override void clear(bool visible = true)
    {
        if (mechanic.canClear(this)) { base.clear(visible); }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.option = new GoalDescriptor(data.type, (int)nextColor); // Hack to notify the next color

        return data;
    }
}
