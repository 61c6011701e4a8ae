using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// A pop message that shows the points an element has earned
/// </summary>
public sealed class ElementPayoutView : MonoBehaviour
{
    private const float DURATION = 0.8f;

    [SerializeField]
    private TextMeshProUGUI amountText;

    public void ShowAmount(int amount, Vector3 position)
    {
        transform.DOKill();
        gameObject.SetActive(true);
        transform.position = position;
        transform.SetAsLastSibling();
        amountText.text = amount.ToString();

        transform.DOMove(position + Vector3.up * 0.5f, DURATION)
            .SetEase(Ease.OutSine)
            .OnComplete(() => gameObject.SetActive(false));
    }
}
