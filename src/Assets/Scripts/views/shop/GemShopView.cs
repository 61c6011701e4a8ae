/*
 * Gem shop popup. Show(int) writes the player's gem total before opening, and AdjustLayout scales
 * the popup to its parent's height. The show-more button reveals the extra items and then scrolls
 * down to them.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public sealed class GemShopView : PopupView
{
	public TextMeshProUGUI txtAmount;
	public GameObject gShowMore;
	public GameObject[] gExtraItems;
    public ScrollRect scrollRect;

	public void Show(int gemAmount)
	{
		txtAmount.text = gemAmount.ToString() + "";

		base.Show();
	}

    public override void AdjustLayout()
    {
        RectTransform containerRectTransform = transform.parent.GetComponent<RectTransform>();

        float containerWidth = containerRectTransform.rect.width;
        float containerHeight = containerRectTransform.rect.height;

        float selfWidth = GetComponent<RectTransform>().rect.width;
        float selfHeight = GetComponent<RectTransform>().rect.height;

        {
            float newScale;

            // Only height sets the uniform scale: a 1920-high container and a 1280-high popup give
            // 1.5, whatever the widths are.
            newScale = containerHeight * 1.0f / selfHeight;

            transform.localScale = Vector3.one * newScale;

            transform.localPosition = new Vector3(0f, 0f, 10f);
        }
    }

    public void OnShowMoreButtonClicked()
	{
		gShowMore.SetActive(false);
		for (int i = 0; i < gExtraItems.Length; i++)
		{
			gExtraItems[i].SetActive(true);
		}

		SendMessage("ScrollToBottom");
	}

    private IEnumerator ScrollToBottom()
    {
        // Waits one frame so the newly activated items can enter the layout. The tween then moves
        // the scroll position to 0, the bottom, over 0.2 s.
        yield return null;

        DOTween.To(() => { return scrollRect.verticalNormalizedPosition; }, x => scrollRect.verticalNormalizedPosition = x, 0f, 0.2f);
    }
}
