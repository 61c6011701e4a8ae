/*
 * The label for a stuff view not yet bought. Open stores the view and passes the label to the
 * view's UpdateDetail. It then pops the label in from hiPos to its laid-out position. The buy
 * button switches the room root to the stuff browser for the stored view.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Shows the name and price of a stuff that is not purchased yet; its button buys it
/// </summary>
public sealed class HDStuffPriceLabel : MonoBehaviour
{
    /// <summary>
    /// Seconds for both the move and the scale of the opening animation.
    /// </summary>
    private const float OPENING_DURATION = 0.2f;

    [SerializeField]
    private TextMeshProUGUI stuffNameText;

    [SerializeField]
    private TextMeshProUGUI stuffPriceText;

    [HideInInspector]
    public Vector3 hiPos;

    private HDRoomStuffView stuffView;

    public void Open(HDRoomStuffView roomStuffView)
    {
        stuffView = roomStuffView;
        gameObject.SetActive(true);

        if (roomStuffView != null)
        {
            roomStuffView.UpdateDetail(this);
        }

        // the label grows out of the stuff's selector
        Vector3 position = transform.position;
        // Kills any tween still running on this transform before the start position and scale are
        // reset.
        transform.DOKill();
        transform.position = hiPos;
        // From zero scale, OutBack overshoots and then settles: at 80% of the time the scale is
        // about 1.05, and at the end it is exactly 1.
        transform.localScale = Vector3.zero;
        transform.DOMove(position, OPENING_DURATION);
        transform.DOScale(Vector3.one, OPENING_DURATION).SetEase(Ease.OutBack);
    }

    public void Close()
    {
        // With the view cleared, OnBuyClick does nothing until the next Open.
        stuffView = null;
        transform.DOKill();
        gameObject.SetActive(false);
    }

    public void UpdateStuffName(string stuffName)
    {
        stuffNameText.text = stuffName;
    }

    public void UpdateStuffPrice(int price)
    {
        stuffPriceText.text = price.ToString();
    }

    public void OnBuyClick()
    {
        if (stuffView != null && HDRoomRoot.instance != null)
        {
            HDRoomRoot.instance.PlayClickSFX();
            HDRoomRoot.instance.SetMode(Mode.STUFF_BROWSER, stuffView);
        }
    }
}
