/*
 * A gem pack: gem amount, price and optional bundled boosters; boosters stays null when none are
 * passed.
 */
using System.Collections.Generic;

public struct GemItemData
{
    public int amount;
    public float price;
    public List<BoosterItemData> boosters;

    public GemItemData(int amount, float price, List<BoosterItemData> boosters = null)
    {
        this.amount = amount;
        this.price = price;
        this.boosters = boosters;
    }
}
