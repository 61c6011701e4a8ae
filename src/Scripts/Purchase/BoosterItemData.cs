/// <summary>
/// A shop item: a booster type with a count, which defaults to one, and a gem price, which defaults
/// to zero.
/// </summary>
public struct BoosterItemData
{
    public BoosterType boosterType;
    public int boosterAmount;
    public int gemAmount;

    public BoosterItemData(BoosterType boosterType, int boosterAmount = 1, int gemAmount = 0)
    {
        this.boosterType = boosterType;
        this.boosterAmount = boosterAmount;
        this.gemAmount = gemAmount;
    }
}
