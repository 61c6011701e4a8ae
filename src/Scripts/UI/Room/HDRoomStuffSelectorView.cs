/*
 * Makes a room item's button switch the room into price-list mode for that item. Clicks do nothing
 * until Initialize has given it an HDRoomStuffView.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public sealed class HDRoomStuffSelectorView : MonoBehaviour
{
    private HDRoomStuffView stuffView;

    public void Initialize(HDRoomStuffView roomStuffView)
    {
        stuffView = roomStuffView;
    }

    void Awake()
    {
        var button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(OnClicked);
        }
    }

    void OnClicked()
    {
        if (stuffView != null)
        {
            // Plays the click sound, then asks the room root to show the price list for this item.
            HDRoomRoot.instance.PlayClickSFX();
            HDRoomRoot.instance.SetMode(Mode.PRICE_LIST, stuffView);
        }
    }

    public void SetActive(bool value = true)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(value);
        }
    }

    public bool GetActive()
    {
        return gameObject != null && gameObject.activeSelf;
    }
}
