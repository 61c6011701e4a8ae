/*
 * One level goal with a descriptor, a planned amount and a progress count, identified by a fresh
 * token.
 */
using UnityEngine;

public sealed class LevelGoal
{
	private Token token;
	private int plan;
	private int fact;
	public LevelGoal(GoalDescriptor descriptor, int amount = 0) {
		token = Token.create();
		this.Descriptor = descriptor;
		this.plan = amount;
		this.fact = 0;
	}

	public Token Token { get { return this.token; } }

	public GoalDescriptor Descriptor { get; private set; }

	public void ResetFact () {
		this.fact = 0;
	}

	public bool assert (IElement element) {
		bool result = false;
		if(element != null) {
			result = assert(element.GoalDescriptor);
		}
		return result;
	}

	/// <summary>
	/// The types must match, and the color is compared only for SIMPLE goals, so any color of
	/// another type matches.
	/// </summary>
	public bool assert (GoalDescriptor goalDescriptor) {
		return this.Descriptor.elementType == goalDescriptor.elementType
			&& (this.Descriptor.elementType != ElementType.SIMPLE || this.Descriptor.elementColor == goalDescriptor.elementColor);
	}

	public GoalData ToGoalData () {
		return new GoalData {
			token = this.Token,
			descriptor = this.Descriptor,
			plan = this.plan,
			fact = this.fact
		};
	}

	/// <summary>
	/// Rest is the plan minus progress, floored at 0, and is 0 whenever the plan is 0 or less; for
	/// example, plan 10 with fact 7 gives 3.
	/// </summary>
	public int GetRest() {
		return plan <= 0 || fact >= plan ? 0 : (this.plan - this.fact);
	}

	public void AddFact(int value) {
		fact += value;
	}
}
