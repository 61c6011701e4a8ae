/*
 * Hammer hand-booster effect on a Spine skeleton. Start parks the skeleton on its Idle pose,
 * frozen at time scale 0. OnEnter moves it to the tap point and plays the hammer clip at normal
 * speed with its sound. It calls OnExit halfway through the clip and OnComplete when the clip
 * ends.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public sealed class HDHummerHandBoosterView : BoosterAnimationViewAbstract
{
    private const string ACTION_NAME = "hammer_booster";

    public HDHummerHandBoosterView ()
        : base(BoosterType.HUMMER)
    {
    }

    protected override void Start ()
    {
        base.Start();

        skeletonGraphic.AnimationState.SetAnimation(0, "Idle", false);
        skeletonGraphic.timeScale = 0;
    }

    protected override void OnEnter (global::UnityEngine.Vector3 localPosition)
    {
        base.OnEnter (localPosition);

        skeletonGraphic.transform.localPosition = localPosition;

        skeletonGraphic.AnimationState.ClearTracks();
        skeletonGraphic.timeScale = 1;
        TrackEntry animation = skeletonGraphic.AnimationState.SetAnimation(0, ACTION_NAME, false);
        animation.Complete += delegate {
            OnComplete();
        };

        // Half the clip length marks the hit. For example, a 1.2 s clip calls OnExit after 0.6 s.
        StartCoroutine(WaitForHit(animation.Animation.duration * 0.5f));

        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
    }

    private IEnumerator WaitForHit(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        OnExit();
    }
}
