/*
 * Gives a button a short shrink-and-bounce punch on each click while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class ButtonClickEffect : MonoBehaviour {
    private Vector3 originalScale;

    void Start() {
        originalScale = transform.localScale;
        GetComponent<Button>().onClick.AddListener(OnClicked);
    }

    void OnClicked() {
        if (enabled) {
            // Killing the running tween and resetting the scale first keeps rapid clicks from
            // leaving the scale drifted.
            transform.DOKill();
            transform.localScale = originalScale;
            transform.DOPunchScale(originalScale * -0.1f, 0.2f, 1, 1f);
        }
    }
}
