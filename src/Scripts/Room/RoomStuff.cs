/*
 * Serialized data for one buyable room item, sorted by purchaseOrder in RoomInventory.
 */
using System;

[Serializable]
public class RoomStuff
{
	public int purchaseOrder;
	public int price;
	public string name = "New Space";
	public string requiredStuff = string.Empty;
}
