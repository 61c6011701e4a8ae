/*
 * Plays the octopus booster when the base class reports ENTER. It lines the skeleton up
 * horizontally with the target cell, plays the one-shot animation at double speed, and starts two
 * coroutines: one drops back to normal speed after 0.5 s and the other signals exit after 0.88 s,
 * while the animation's Complete event hides the skeleton.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Standard attracting gift booster
/// </summary>
public sealed class BoosterOctopusView : BoosterAnimationViewAbstract
{
    private const string ANIMATION = "animation";

    public BoosterOctopusView()
        : base(BoosterType.OCTOPUS)
    { }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnter(Vector3 elementLocalPosition)
    {
        base.OnEnter(elementLocalPosition);

        Vector3 localPosition = skeletonGraphic.transform.localPosition;
        // Only x follows the target; y and z keep the skeleton's placed position.
        localPosition.x = elementLocalPosition.x * 1.05f;
        skeletonGraphic.transform.localPosition = localPosition;

        skeletonGraphic.AnimationState.ClearTracks();
        skeletonGraphic.timeScale = 2;
        skeletonGraphic.AnimationState.SetAnimation(2, ANIMATION, false).Complete += delegate (TrackEntry entry)
        {
            OnComplete();
        };

        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }

        StartCoroutine(Freeze());
        StartCoroutine(Exit());
    }

    private IEnumerator Freeze()
    {
        yield return new WaitForSeconds(.5f);

        skeletonGraphic.timeScale = 1;
    }

    private IEnumerator Exit()
    {
        yield return new WaitForSeconds(.88f);

        OnExit();
    }
}
