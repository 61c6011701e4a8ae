/*
 * Double-size calendar on the substate layer that ignores hits and is cleared only through the
 * calendar mechanic. When clearing is allowed, it marks itself active first. On finished removal
 * it notifies the mechanic before the base cleanup.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementCalendar: ElementAbstract
{
    public static readonly ElementSize size = ElementSize.Double;

    public ElementCalendar(): base(ElementType.CALENDAR) {}

    [Inject(ElementType.CALENDAR)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicCalendar mechanic { get; set; }

    public override ElementSize Size { get { return size; } }
    public override ElementLayer LayerDefault { get { return ElementLayer.SUBSTATE; } }

    /// <summary>
    /// Hits never change the calendar. Returning false reports the hit as not taken.
    /// </summary>
    protected override bool onHit(object sender) { return false; }

    public override void clear(bool visible = true)
    {
        if (mechanic.canClear(this)) { SetElementActive(); base.clear(visible); }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
