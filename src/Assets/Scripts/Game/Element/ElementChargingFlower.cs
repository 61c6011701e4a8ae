/*
 * Charging flower blocker with up to two charges that regains one charge after a retain/release
 * cycle in which its charge did not change. retain takes effect only while the grid holds the
 * flower, and it clears Changed. Every SetCharge call sets Changed. release adds one charge below
 * the maximum only if Changed is still false.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementChargingFlower: ElementResistibleAbstract
{
    const byte MAX_CHARGE = 2;

    public ElementChargingFlower(): base(ElementType.BLOCKER_CHARGING_FLOWER, MAX_CHARGE) {}

    [Inject(ElementType.BLOCKER_CHARGING_FLOWER)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicChargingFlower mechanic { get; set; }

    public bool Retain { get; private set; }
    public bool Changed { get; private set; }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Retain = false;
        Changed = false;
    }

    protected override void SetCharge(int newCharge)
    {
        base.SetCharge(newCharge);
        Changed = true;
    }

    public void retain()
    {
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
            // For example, a flower retained at charge 1 and not hit goes to 2 on release. At 2,
            // or if it was hit while retained, nothing is added.
            if (!Changed && charge < MAX_CHARGE) { SetCharge(charge + 1); }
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
