/*
 * Tutorial overlay that destroys itself when dismissed, then runs an optional callback set
 * beforehand through SetCallBack.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialShroudAfterHunter : MonoBehaviour
{
    private TweenCallback callBack;

    public void SetCallBack(TweenCallback callBack) {
        this.callBack = callBack;
    }

    // Animation
    public void OnDismissed() {
        Destroy(this.gameObject);
        // Unity defers Destroy to the end of the frame, so the callback still runs.
        if (callBack != null) callBack();
    }
}
