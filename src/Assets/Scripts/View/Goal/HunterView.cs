/*
 * Drives a hunter character's Spine animations and a cage-throwing effect on the grid. Animate
 * maps each State to a named clip on track 0 and plays its sound unless AudioSFX is muted. After
 * any one-shot clip it queues a looping idle, and the optional callback runs when the clip ends.
 * Once DEFEAT has been played the character is locked, so later Animate calls skip the animation
 * and only run the callback. SpreadCages creates one cage per token and tweens each one onto that
 * token's grid element.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using Spine;

public sealed class HunterView : GoalAbstractView
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    [SerializeField]
    private AudioSource sfxHit;
    [SerializeField]
    private AudioSource sfxLaugh;

    [SerializeField]
    private GameObject cagePrefab;

    [SerializeField]
    private GridView gridView;

    public enum State
    {
        IDLE,
        LAUGH,
        DAMAGE,
        ATTACK_01,
        ATTACK_02,
        DEFEAT
    }

    /// <summary>
    /// This is only set when DEFEAT is played, and Animate checks it first as a lock.
    /// </summary>
    private State state;

    const float CAGE_SPREADING_DURATION = 0.5f;

    public void Animate(State state, TweenCallback callBack = null)
    {
        // Callers waiting on a callback still get it after defeat, so sequences driven by it keep
        // going.
        if (this.state == State.DEFEAT)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }

        if (state == State.IDLE)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
        }
        else
        {
            if (state == State.LAUGH)
            {
                if (!AudioSFX.muted) sfxLaugh.Play();
                skeletonGraphic.AnimationState.SetAnimation(0, "Laugh Intro", false).Complete += delegate
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                };
            }
            else if (state == State.DAMAGE)
            {
                if (!AudioSFX.muted) sfxHit.Play();
                skeletonGraphic.AnimationState.SetAnimation(0, "damage", false).Complete += delegate
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                };
            }
            else if (state == State.ATTACK_01)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Attack", false).Complete += delegate
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                };
            }
            else if (state == State.ATTACK_02)
            {
                // This callback is timed rather than tied to Complete: it runs after 90% of the
                // clip length read from the skeleton data, for example 0.81 s for a 0.9 s clip.
                skeletonGraphic.AnimationState.SetAnimation(0, "Attack2", false);

                if (callBack != null) {
                    float duration = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("Attack2").duration * 0.9f;
                    StartCoroutine(DelayCallback(callBack, duration));
                }
            }
            else if (state == State.DEFEAT)
            {
                // Fall down plays once and then knocked out loops. The callback waits until the
                // fall has finished.
                skeletonGraphic.AnimationState.SetAnimation(0, "fall down", false).Complete += delegate
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "knocked out", true);
                    if (callBack != null)
                    {
                        callBack();
                    }
                };

                this.state = State.DEFEAT;
                // This returns before the idle queue below, so the knocked-out loop is not
                // replaced.
                return;
            }

            // Idle is queued after the one-shot clip set above, so the character loops idle once
            // that clip ends. IDLE sets its loop directly and never reaches this line.
            skeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 0);
        }
    }

    IEnumerator DelayCallback(TweenCallback callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    /// <summary>
    /// The callback runs once per cage when its tween ends, so three tokens give three calls. With
    /// no grid view or an empty list it never runs.
    /// </summary>
    public void SpreadCages(List<Token> elementTokenList, TweenCallback callBack = null)
    {
        if (gridView != null)
        {
            for (int i = 0; i < elementTokenList.Count; i++)
            {
                GameObject cage = Instantiate(cagePrefab, gridView.transform);
                GameObject targetElement = gridView.getElement(elementTokenList[i]);

                if (cage != null && cage.transform != null && targetElement != null && targetElement.transform != null)
                {
                    // Every cage starts from the same fixed local point at an enlarged scale
                    // inside the grid. It then moves to the element's world position while
                    // shrinking to unit scale with an InBack ease over CAGE_SPREADING_DURATION.
                    cage.transform.localPosition = new Vector3(-5.0f, 304.0f, 0);
                    cage.transform.localScale = new Vector3(3.62f, 4.02f, 1.0f);

                    DG.Tweening.Sequence mySequence = DOTween.Sequence();
                    mySequence.Append(
                        cage.transform.DOMove(targetElement.transform.position, CAGE_SPREADING_DURATION)
                    ).Join(
                        cage.transform.DOScale(Vector3.one, CAGE_SPREADING_DURATION)
                            .SetEase(Ease.InBack)
                    ).AppendCallback(
                        delegate ()
                        {
                            if (callBack != null)
                            {
                                callBack();
                            }
                            // The cage only exists for the effect and is destroyed right after the
                            // callback.
                            Destroy(cage);
                        }
                    );
                }
            }
        }
    }

    public override GoalViewType GetGoalViewType()
    {
        return GoalViewType.HUNTER;
    }
}
