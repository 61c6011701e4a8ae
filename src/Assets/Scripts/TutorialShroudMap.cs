/*
 * Self-dismissing tutorial popup. Start scales it to full size over 0.25 s and schedules
 * OnDismissed after 3 s. OnDismissed, which can also be called earlier, scales it down, destroys
 * it and runs the optional callback.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialShroudMap : MonoBehaviour
{
    private TweenCallback callBack;

    private bool isDismissing;

    void Start()
    {
        DOTween.Sequence()
               .Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));

        Invoke("OnDismissed", 3f);
    }

    public void SetCallBack(TweenCallback callBack) {
        this.callBack = callBack;
    }

    // Animation
    public void OnDismissed() {
        // The flag turns a second dismissal into a no-op, e.g. a manual call followed by the 3 s
        // Invoke, so the callback runs at most once.
        if (isDismissing) {
            return;
        }
        isDismissing = true;

        DOTween.Sequence()
               .Append(transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
               .AppendCallback(() => {
                    Destroy(gameObject);
                    if (callBack != null) callBack();
                });
    }
}
