/*
 * The variant picker panel for one room stuff view. Open stores the view, shows its three preview
 * sprites, activates the panel and tells the room root. Variant and accept clicks do nothing until
 * a view is stored. Close clears the view and tells the room root only if a view was held.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player pick one of the variants of a purchased stuff and accept it
/// </summary>
public sealed class HDStuffBrowser : MonoBehaviour
{
    [SerializeField]
    private Image variant1Image;

    [SerializeField]
    private Image variant2Image;

    [SerializeField]
    private Image variant3Image;

    private HDRoomStuffView stuffView;

    public void Open(HDRoomStuffView roomStuffView)
    {
        stuffView = roomStuffView;

        variant1Image.sprite = roomStuffView.preview.variant1;
        variant2Image.sprite = roomStuffView.preview.variant2;
        variant3Image.sprite = roomStuffView.preview.variant3;

        gameObject.SetActive(true);
        HDRoomRoot.instance.OnStuffBrowserActive(true);
    }

    public void Close()
    {
        // Close may run while already closed. The room root is told only when a view was held, and
        // not once the root is gone.
        bool wasOpen = stuffView != null;
        stuffView = null;
        gameObject.SetActive(false);

        if (wasOpen && HDRoomRoot.instance != null)
        {
            HDRoomRoot.instance.OnStuffBrowserActive(false);
        }
    }

    /// <summary>
    /// The variant is shown on the stuff view first and then reported to the room root.
    /// </summary>
    public void OnVariantClick(int index)
    {
        if (stuffView != null)
        {
            HDRoomRoot.instance.PlayClickSFX();
            stuffView.SetVariantActive(index, true);
            HDRoomRoot.instance.OnStuffVariantSelected(stuffView, index);
        }
    }

    public void OnAcceptClick()
    {
        if (stuffView != null)
        {
            HDRoomRoot.instance.PlayClickSFX();
            HDRoomRoot.instance.AcceptStuffChanges(stuffView);
        }
    }

    /// <summary>
    /// Unlike the other buttons, this works without a stored view and plays no click sound.
    /// </summary>
    public void OnCloseClick()
    {
        HDRoomRoot.instance.SetMode(Mode.GENERAL);
    }
}
