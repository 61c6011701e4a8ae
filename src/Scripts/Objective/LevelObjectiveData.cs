/// <summary>
/// A level objective's type paired with its array of goal data.
/// </summary>
public struct LevelObjectiveData
{
	public ObjectiveType objectiveType;
	public GoalData[] goals;
}
