/*
 * Movable firefly jar with two charges whose goal counts fireflies rather than jars. Every hit the
 * base resist accepts measures the firefly goal and throws an element into it. Clearing and
 * removal are gated and reported through the firefly jar mechanic.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementFireflyJar: ElementResistibleAbstract, IElementMovable
{
    public const int MAX_FLIES = 3;
    public const int MAX_CHARGE = 2;

    public ElementFireflyJar(): base(ElementType.FIREFLY_JAR, MAX_CHARGE) {}

    [Inject(ElementType.FIREFLY_JAR)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicFireflyJar mechanic { get; set; }

    static GoalDescriptor fireflyDescriptor = new GoalDescriptor(ElementType.FIREFLY, 0);

    public override GoalDescriptor GoalDescriptor { get { return fireflyDescriptor; } }

    /// <summary>
    /// The count is one more than the charge. Charge 2 gives 3, matching MAX_FLIES, and charge 0
    /// still reports one fly.
    /// </summary>
    public int GetFireflyCount() { return GetCharge() + 1; }

    protected override bool resist(IElement activator)
    {
        bool success = base.resist(activator);
        if (success)
        {
            GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
            if (goalData != null) { viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData); }
        }

        return success;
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
