/*
 * One row of the room list: shows a room's subject, image and description, and marks it locked or
 * unlocked. EnterRoom forwards to the owning popup only for unlocked rooms.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public sealed class HDRoomListItemView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI subject;

    [SerializeField]
    private TextMeshProUGUI descriptionTxt;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private GameObject lockIcon;

    [SerializeField]
    private GameObject enterButton;

    private HDRoomListPopupView roomListPopupView;
    private RoomInventory roomInventory;
    private bool isRoomUnlocked;

    public void Init(RoomInventory roomInventory, HDRoomListPopupView roomListPopupView, bool roomUnlocked)
    {
        this.roomInventory = roomInventory;

        this.roomListPopupView = roomListPopupView;

        isRoomUnlocked = roomUnlocked;

        // Texts and image are filled only when an inventory is given; the lock styling below runs
        // either way.
        if (roomInventory != null)
        {
            if (subject != null)
            {
                subject.text = roomInventory.subject;
            }

            if (backgroundImage != null)
            {
                backgroundImage.sprite = roomInventory.roomListImage;
            }

            if (descriptionTxt != null)
            {
                descriptionTxt.text = roomInventory.description;
            }
        }

        // Locked rows hide the enter button and gray the image; unlocked rows hide the lock icon
        // and show the image in white. Each branch touches one of the two objects, so the other
        // keeps its prefab state. Both branches use backgroundImage and the touched object without
        // null checks.
        if (!isRoomUnlocked)
        {
            enterButton.SetActive(false);
            backgroundImage.color = Color.gray;
        }
        else
        {
            lockIcon.SetActive(false);
            backgroundImage.color = Color.white;
        }
    }

    /// <summary>
    /// Does nothing until Init has given a popup, and nothing for a locked row.
    /// </summary>
    public void EnterRoom()
    {
        if (roomListPopupView != null && isRoomUnlocked)
        {
            roomListPopupView.EnterRoom(roomInventory);
        }
    }
}
