/*
 * Describes one room as an asset: display images, text, a reward and the buyable items, which are
 * sorted by purchase order once when the asset wakes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public sealed class RoomInventory : ScriptableObject
{
	private int? roomNumber;

	public Sprite clientAvatar;
	public Sprite houseIcon;
	public Sprite roomListImage;
	public string description;
	public Reward reward;
	public RoomStuff starStuff;
	public List<RoomStuff> stuffList;

	private bool stuffListIsSorted;

	public string subject = "New Room";
	public int maxPurchases = 3;

	public void Awake()
	{
		SortStuffList();
	}

	public int GetRoomNumber()
	{
		int number = 0;

		// The number is parsed from the asset name once and cached, so "7" gives 7. A name that is
		// not an integer leaves it unset, and Value then throws.
		if (!roomNumber.HasValue && int.TryParse(name, out number))
		{
			roomNumber = number;
		}

		return roomNumber.Value;
	}

	public void SortStuffList()
	{
		if (stuffList != null && !stuffListIsSorted)
		{
			// Sorts ascending, so orders 3, 1, 2 become 1, 2, 3. The flag stops any later sort, so
			// items added afterwards stay where they were added.
			stuffList.Sort((first, second) => first.purchaseOrder.CompareTo(second.purchaseOrder));
			stuffListIsSorted = true;
		}
	}
}
