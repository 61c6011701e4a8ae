/*
 * Basket objective that is cleared once no goal has any rest left. A goal's rest is its own, or -1
 * when no goal matches.
 */
using UnityEngine;

public class LevelObjectiveBasket : LevelObjectiveAbstract
{
	public LevelObjectiveBasket() : base (ObjectiveType.BASKET) { }

	public override int getGoalRest (GoalDescriptor goalDescriptor) {
		int goalRest = base.getGoalRest(goalDescriptor);
		LevelGoal goal = this.FindGoal(goalDescriptor);
		if(goal != null) {
			goalRest = goal.GetRest();
		}
		return goalRest;
	}

	public override bool checkOnCleared () {
		bool result = true;
		foreach(LevelGoal goal in this.Goals) {
			if(goal.GetRest() > 0) {
				result = false;
				break;
			}
		}
		return result;
	}
}
