/// <summary>
/// A level objective that tracks goals by descriptor: setting amounts, finding, measuring, checking
/// the rest, checking clearing, exporting as data.
/// </summary>
public interface LevelObjectiveInterface
{
	void setGoal (GoalDescriptor descriptor, int amount = 0);
	LevelGoal FindGoal (GoalDescriptor descriptor);
	int getGoalRest (GoalDescriptor goalDescriptor);
	GoalData? MeasureGoal (GoalDescriptor descriptor, bool invalidate = true);
	bool checkOnCleared ();
	LevelObjectiveData ToLevelObjectiveData ();
	void clear ();
}
