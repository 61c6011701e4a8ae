/*
 * Blocker whose clear does nothing. Each resist sets its charge to zero and adds one to a matching
 * goal without notifying the objective view. If a goal matched, it throws its token into that
 * goal.
 */
using strange.extensions.pool.api;

public sealed class ElementBlockerDjembeDrum : ElementResistibleAbstract
{
	const byte MAX_CHARGE = 0;

	public ElementBlockerDjembeDrum () : base(ElementType.BLOCKER_DJEMBE_DRUM, MAX_CHARGE) { }

	[Inject(ElementType.BLOCKER_DJEMBE_DRUM)]
	public override IPool elementPool { get; set; }

	protected override bool resist (IElement activator = null) {
		SetCharge(0);
		GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(this.GoalDescriptor, false);
		if(goalData.HasValue) {
			viewInterface.ThrowElementIntoGoal(this.Token, goalData.Value);
		}
		return true;
	}

	/// <summary>
	/// Empty on purpose: clearing leaves the drum in place.
	/// </summary>
	public override void clear (bool visible = true) {
	}

}
