/// <summary>
/// What the room shows: the room only, the price of a stuff, or the variants of a purchased stuff
/// </summary>
public enum Mode
{
    /// <summary>
    /// GENERAL is the zero value, so an unset Mode means the room only.
    /// </summary>
    GENERAL,
    PRICE_LIST,
    STUFF_BROWSER
}
