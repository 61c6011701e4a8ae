/*
 * Level objective that keeps its goals in insertion order. MeasureGoal finds the first goal
 * matching a descriptor and adds one to its progress. It returns a snapshot carrying the delta and
 * can also notify the current objective view.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LevelObjectiveAbstract : LevelObjectiveInterface
{
	private const int DELTA_RESULT = 1;
	private readonly ObjectiveType objectiveType;
	private List<LevelGoal> goalsList;

	public LevelObjectiveAbstract (ObjectiveType objectiveType) {
		this.objectiveType = objectiveType;
		this.goalsList = new List<LevelGoal>(3);
	}

	public ObjectiveType ObjectiveType { get { return this.objectiveType; } }

	public IEnumerable<LevelGoal> Goals { get { return this.goalsList; } }

	public virtual void resetGoalProgress ()	{
		foreach(LevelGoal goal in this.goalsList) {
			goal.ResetFact();
		}
	}

	/// <summary>
	/// Each call adds a new goal even when one with an equal descriptor exists; FindGoal then
	/// returns the earliest.
	/// </summary>
	public virtual void setGoal (GoalDescriptor descriptor, int amount = 0) {
		LevelGoal goal = new LevelGoal(descriptor, amount);
		this.goalsList.Add(goal);
	}

	public LevelGoal FindGoal(GoalDescriptor descriptor) {
		LevelGoal result = null;
		foreach(LevelGoal goal in this.goalsList) {
			if(goal.assert(descriptor)) {
				result = goal;
				break;
			}
		}
		return result;
	}

	public abstract bool checkOnCleared ();

	/// <summary>
	/// Each measurement adds DELTA_RESULT; for example, fact 2 becomes 3 and the returned data has
	/// delta 1.
	/// </summary>
	protected virtual GoalData UpdateGoal(LevelGoal goal) {
		int delta = DELTA_RESULT;
		goal.AddFact(delta);

		GoalData result = goal.ToGoalData();
		result.delta = delta;
		return result;
	}

	/// <summary>
	/// Returns null when no goal matches. With invalidate false, or with no current objective view,
	/// the view is not told.
	/// </summary>
	public GoalData? MeasureGoal(GoalDescriptor descriptor, bool invalidate = true)	{
		GoalData? result = default(GoalData?);
		LevelGoal goal = this.FindGoal(descriptor);
		if(goal != null) {
			result = UpdateGoal(goal);
			if(invalidate && ObjectiveAbstractView.current != null) {
				ObjectiveAbstractView.current.OnGoalResultChanged(result.Value);
			}
		}
		return result;
	}

	public LevelObjectiveData ToLevelObjectiveData () {
		return new LevelObjectiveData {
			objectiveType = this.objectiveType,
			goals = this.getLevelGoalDataList().ToArray()
		};
	}

	private List<GoalData> getLevelGoalDataList () {
		List<GoalData> result = new List<GoalData>();
		foreach(LevelGoal goal in this.goalsList) {
			result.Add(goal.ToGoalData());
		}
		return result;
	}

	public virtual void clear() {
		this.goalsList.Clear();
	}

	/// <summary>
	/// -1 means no goal limit, which MechanicSpawnableAbstract treats as unlimited spawning.
	/// </summary>
	public virtual int getGoalRest (GoalDescriptor goalDescriptor) {
		return -1;
	}
}
