/// <summary>
/// The kinds of goal view; GoalType maps the granny goal to HUNTER.
/// </summary>
public enum GoalViewType
{
    BASKET,
    HUNTER,
    SIGN,
}
