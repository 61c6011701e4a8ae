/// <summary>
/// Open stores the purchased booster type before calling Notify, so GetBoosterType returns that
/// type during and after the notification.
/// </summary>
public sealed class PopupBoosterPurchaseCongratsCommand : PopupCommand 
{
    private BoosterType boosterType;

    public BoosterType GetBoosterType()
    {
        return this.boosterType;
    }
    
    public void Open(BoosterType thePurchasedBooster, int boosterAmount)
    {
        this.boosterType = thePurchasedBooster;
        Notify();
    }
}
