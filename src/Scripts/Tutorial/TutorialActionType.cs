/// <summary>
/// Actions a tutorial step asks for: swap, tap, either one, a booster tap, or a notification.
/// </summary>
public enum TutorialActionType
{
    SWAP_ELEMENT,
    TAP_ELEMENT,
    TAP_OR_SWAP_ELEMENT,
    TAP_BOOSTER,
    NOTIFICATION
}
