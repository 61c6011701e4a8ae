/*
 * One-charge chest whose clear does nothing, so hits refill it instead of removing it.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementChest: ElementResistibleAbstract
{
    const byte MAX_CHARGE = 1;

    public ElementChest(): base(ElementType.CHEST, MAX_CHARGE) {}

    [Inject(ElementType.CHEST)]
    public override IPool elementPool { get; set; }

    protected override bool resist(IElement activator)
    {
        // At zero charge the chest refills to MAX_CHARGE. If the objective returns goal data for
        // it, an element is also thrown into that goal's view. Otherwise the base resist handles
        // the hit. True is returned either way.
        if (GetCharge() == 0)
        {
            SetCharge(MAX_CHARGE);
            GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
            if (goalData != null) { viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData); }
        }
        else
        {
            base.resist(activator);
        }

        return true;
    }

    public override void clear(bool visible = true) {}
}
