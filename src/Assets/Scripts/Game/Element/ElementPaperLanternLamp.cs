/*
 * Movable paper lantern lamp with one of four colors and a charge that is only ever on (0) or off
 * (1). Each reuse picks a random color and resets the retention flags. While the lamp is retained,
 * any charge change sets Changed. If nothing changed, release turns a lit lamp off. Color and
 * charge both go into the goal descriptor, and clearing and removal pass through the lamp
 * mechanic.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementPaperLanternLamp: ElementResistibleAbstract, IElementMovable
{
    public enum Color: int { AQUA = 0, GREEN = 1, PINK = 2, PURPLE = 3 } 
    ElementPaperLanternLamp.Color color;

    static int ColorsMax;
    static ElementPaperLanternLamp()
    {
        // Counts the enum's values once for the type, 4 here, so Random.Range(0, ColorsMax) picks
        // an index from 0 to 3.
        ColorsMax = System.Enum.GetValues(typeof(ElementPaperLanternLamp.Color)).Length;
    }

    const int MAX_CHARGE = 1;
    public const int LIGHT_ON = 0;
    public const int LIGHT_OFF = 1;

    public ElementPaperLanternLamp(): base(ElementType.PAPER_LANTERN_LAMP, MAX_CHARGE)
    {
        SetColor();
    }

    [Inject(ElementType.PAPER_LANTERN_LAMP)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicPaperLanternLamp mechanic { get; set; }

    public bool Retain { get; private set; }
    public bool Changed { get; private set; }

    public override void onInstantiated()
    {
        base.onInstantiated();
        SetColor();

        Retain = false;
        Changed = false;
    }

    public ElementPaperLanternLamp.Color GetColor()
    {
        return color;
    }

    public void SetColor(System.Nullable<ElementPaperLanternLamp.Color> newColor = null)
    {
        // A null argument asks for a random color. An explicit color is used as given.
        color = newColor == null ? (ElementPaperLanternLamp.Color)UnityEngine.Random.Range(0, ColorsMax) : (ElementPaperLanternLamp.Color)newColor;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)color;

        return data;
    }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)color, GetCharge()); } }

    protected override void SetCharge(int newCharge)
    {
        Changed = true;

        // Any value other than LIGHT_ON becomes LIGHT_OFF. For example, 0 stays 0, while 1, 2 or
        // -1 become 1.
        int charge = newCharge == LIGHT_ON ? LIGHT_ON : LIGHT_OFF;
        base.SetCharge(charge);
    }

    public void retain()
    {
        // Only a lamp on the grid can be retained. Retaining clears Changed so that changes during
        // retention can be detected.
        if (!Retain && grid.ContainsElement(this))
        {
            Retain = true;
            Changed = false;
        }
    }

    public void release()
    {
        if (Retain)
        {
            Retain = false;

            int charge = GetCharge();
            // For example, a lamp retained while lit and never recharged switches to LIGHT_OFF on
            // release. If SetCharge ran during retention, release leaves the charge as it is.
            if (!Changed && charge == LIGHT_ON) { SetCharge(LIGHT_OFF); }
        }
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
}
