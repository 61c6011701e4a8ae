/*
 * Charging crystal: a colored, movable, chargeable element that absorbs hits from boosters and
 * from matches of its own color. While it has charge, a hit goes to the base resist. At zero
 * charge it retains itself and fires the injected square booster through the generic booster
 * command. It then clears once that square booster hits it back. Clearing and removal are gated
 * and reported through the crystal mechanic.
 */
using System.Linq;
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public class ElementChargingCrystal: ElementChargeableAbstract, IElementColorable, IElementMovable
{
    const byte MAX_CHARGE = 1;

    public ElementChargingCrystal(): base(ElementType.CHARGING_CRYSTAL, MAX_CHARGE) {}

    [Inject(ElementType.CHARGING_CRYSTAL)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicChargingCrystal mechanic { get; set; }

    [Inject(BoosterType.NONE)]
    public BoosterCommand boosterCommand { get; set; }

    [Inject(BoosterType.SQUARE)]
    public IElement boosterSquare { get; set; }

    public ElementColor Color { get; set; }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)Color, GetCharge()); } }

    public override void onInstantiated()
    {
        base.onInstantiated();

        // The color is reset to NONE on every reuse from the pool, so a color from an earlier use
        // never carries over.
        Color = ElementColor.NONE;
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

    protected override bool resist(IElement activator)
    {
        bool success = true;
        // At zero charge the crystal retains itself, marks its action complete, and triggers the
        // square booster with itself as activator. Returning false tells the caller the hit was
        // not absorbed.
        if (GetCharge() > 0)
        {
            success = base.resist(activator);
        }
        else
        {
            retain();
            SetActionComplete();
            boosterCommand.activate(boosterSquare as IBoostable, this);
            success = false;
        }

        return success;
    }

    protected override bool onHit(object sender)
    {
        bool success = false;
        // While retained, only a hit from the injected square booster counts. That hit releases
        // and clears the crystal, so the square it fired finishes it off.
        if (!Retain)
        {
            if (sender is IBoostable) { resist(null); success = true; }
            else
            {
                ElementMatches matches = sender as ElementMatches;
                if (sender is ElementMatches)
                {
                    // Only the first element of the match group is checked, so it decides the
                    // group's color. A non-colorable first element never charges the crystal.
                    IElementColorable thatColorable = matches.ElementAt(0) as IElementColorable;
                    if (thatColorable != null && thatColorable.Color == Color)
                    {
                        resist(null); success = true;
                    }
                }
            }
        }
        else if (sender == boosterSquare) { release(); clear(); success = true; }

        return success;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)Color;

        return data;
    }
}
