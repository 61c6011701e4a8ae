/// <summary>
/// A life pack: how many lives, and their gem cost.
/// </summary>
public struct LifeItemData
{
    public int amount;
    public int gemAmount;

    public LifeItemData(int amount, int gemAmount)
    {
        this.amount = amount;
        this.gemAmount = gemAmount;
    }
}
