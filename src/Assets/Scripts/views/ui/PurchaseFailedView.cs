/// <summary>
/// Tells that a purchase has failed; its button closes it.
/// </summary>
public sealed class PurchaseFailedView : PopupView
{
}
