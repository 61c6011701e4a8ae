/*
 * Double-size fruit plate with five charges whose goal descriptor includes the current charge.
 * Each hit the base resist accepts measures that goal and throws an element into it when goal data
 * comes back.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementFruitPlate: ElementResistibleAbstract
{
    public static readonly ElementSize size = ElementSize.Double;
    public const int MAX_FRUITS = 6;
    public const int MAX_CHARGE = 5;

    public ElementFruitPlate(): base(ElementType.FRUIT_PLATE, MAX_CHARGE) {}

    [Inject(ElementType.FRUIT_PLATE)]
    public override IPool elementPool { get; set; }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, 0, GetCharge()); } }
    public override ElementSize Size { get { return size; } }

    protected override bool resist(IElement activator)
    {
        bool success = base.resist(activator);
        if (success)
        {
            // GoalDescriptor is read after base.resist, so the measured goal carries the charge
            // left after this hit.
            GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
            if (goalData != null) { viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData); }
        }

        return success;
    }
}
