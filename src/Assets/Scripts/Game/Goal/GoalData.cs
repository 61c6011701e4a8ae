/// <summary>
/// One goal's progress; OutOfMovesView counts plan minus fact, not below zero, as left.
/// </summary>
public struct GoalData
{
    public Token token;
    public GoalDescriptor descriptor;
    public int plan;
    public int fact;
    public int delta;
}
