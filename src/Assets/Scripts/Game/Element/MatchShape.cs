/// <summary>
/// Match shapes; TEE_SHAPE and L_SHAPE are aliases sharing the values of T and L.
/// </summary>
public enum MatchShape
{
    NONE,
    HORIZONTAL,
    VERTICAL,
    T,
    TEE_SHAPE = T,
    L,
    L_SHAPE = L,
    SQUARE,
    MATCH_BOOSTER,
}
