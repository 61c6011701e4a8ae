/// <summary>
/// App request actions; ASK_LIFE is an alias that shares ASK_FOR_LIFE's value.
/// </summary>
public enum ActionType
{
    NONE,
    ASK_FOR_LIFE,
    ASK_LIFE = ASK_FOR_LIFE,
    SEND_LIFE,
}
