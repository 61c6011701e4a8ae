// The goal views by the character they show: the granny is the hunter view.
public static class GoalType
{
    /// <summary>
    /// Lets callers name the granny goal view; it holds the same value as HUNTER.
    /// </summary>
    public const GoalViewType GrannyGoal = GoalViewType.HUNTER;
}
