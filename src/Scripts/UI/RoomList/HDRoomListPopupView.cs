/*
 * Room-selection popup: on init it builds one list row per room that has inventory data, and a
 * row's enter request hides the popup before loading the chosen room. It compares each room number
 * with the player's highest unlocked room.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public sealed class HDRoomListPopupView : PopupView
{
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private GameObject listItemPrefab;

    [Inject]
    public Player player { get; set; }

    private List<HDRoomListItemView> listItemViews = new List<HDRoomListItemView>();

    public void EnterRoom(RoomInventory roomInventory)
    {
        // Needs both the room root and an inventory; NextRoom is assigned before LoadRoom is
        // called, and both happen only after the hide finishes.
        if (HDRoomRoot.instance != null && roomInventory != null)
        {
            Hide(delegate
            {
                HDGlobal.NextRoom = roomInventory;
                HDRoomRoot.instance.LoadRoom();
            }
            );
        }
    }

    public override void init()
    {
        base.init();

        // Room numbers up to this value count as unlocked: with 2, rooms 1 and 2 open and 3 and 4
        // are locked.
        int maxUnlocked = player.GetMaxUnlockedRoom();

        if (scrollRect != null && scrollRect.content != null)
        {
            int itemIndex = 0;

            // Rooms 1 to 4 are tried in order; a room with no inventory gets no row.
            for (int i = 1; i <= 4; i++)
            {
                RoomInventory inventory =  HDMapRoot.LoadRoomInventory(i);
                if (inventory != null)
                {
                    GameObject item = Instantiate(listItemPrefab, scrollRect.content);
                    if (item != null)
                    {
                        // Rows take sibling positions 0, 1, 2 and so on in room order, ahead of
                        // any children the content already has.
                        item.transform.SetSiblingIndex(itemIndex++);
                        var itemView = item.GetComponent<HDRoomListItemView>();
                        if (itemView != null)
                        {
                            itemView.Init(inventory, this, i <= maxUnlocked);
                            listItemViews.Add(itemView);
                        }
                    }
                }
            }
        }
    }
}
