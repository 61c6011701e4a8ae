/*
 * Shows a jar that releases its fireflies one at a time toward a goal. A state change sets the
 * count from the charge and plays an opening clip. When that clip completes, OnJarOpen throws one
 * firefly, lowers the count, and then either returns to the idle loop or runs the disappear
 * sequence. A firefly is thrown only while goalView is set, so startFlyingToGoal must store a goal
 * before the jar opens.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public sealed class ElementFireflyJarView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    [SerializeField]
    GameObject fireflyPrefab;

    GoalAbstractView goalView;
    GoalData goalData;

    /// <summary>
    /// Counts of 3 and 2 pick their own idle and opening clips; any other positive count uses the
    /// single-firefly clip.
    /// </summary>
    int flyAmount;

    public ElementFireflyJarView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        flyAmount = ElementFireflyJar.MAX_FLIES;
        IdleJar();
    }

    public override void onChanged(ElementData elementData)
    {
        // Example: charge 1 gives 3, so the three-firefly opening clip plays; the base change runs
        // only after half that clip's length has passed.
        flyAmount = elementData.charge + 2;
        StartJarOpening(delegate ()
        {
            base.onChanged(elementData);
        });
    }

    void IdleJar()
    {
        if (skeletonGraphic != null && flyAmount > 0)
        {
            string anim = flyAmount == 3 ? "idle-3 fireflies" : (flyAmount == 2 ? "idle-2 fireflies" : "idle-1 firefly");
            TrackEntry entry = skeletonGraphic.AnimationState.SetAnimation(0, anim, true);
            if (entry != null)
            {
                entry.AnimationStart = 0;
            }
        }
    }

    void OnJarOpen()
    {
        ThrowFireflyIntoGoal();
        // Example: from 3, one firefly flies and the idle-2 loop plays; from 1, the count reaches
        // 0 and the jar disappears.
        flyAmount--;
        if (flyAmount > 0)
        {
            IdleJar();
        }
        else
        {
            startDestroying();
        }

    }

    public override void startDestroying()
    {
        StartCoroutine(CoroutineDestroying());
    }

    IEnumerator CoroutineDestroying()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.ClearTrack(0);

            TrackEntry entry = skeletonGraphic.AnimationState.SetAnimation(0, "empty jar disappear", false);
            if (entry != null)
            {
                entry.Complete += delegate (TrackEntry step)
                {
                    gridView.DeleteElement(this);
                };

                // The grid is told the action is done after a third of the clip, before Complete
                // deletes the element; without a skeleton or track entry it is told at once.
                yield return new WaitForSeconds(entry.Animation.Duration / 3f);
            }
        }
        gridView.SetElementActionComplete(Token);
    }

    void ThrowFireflyIntoGoal()
    {
        if (goalView != null)
        {
            GameObject firefly = Instantiate(fireflyPrefab, transform);
            if (firefly != null)
            {
                StartCoroutine(FlyToObjectAfterBeingCollected(firefly, goalView, goalData, BezierType.FIREFLY, 2f, delegate ()
                {
                    Destroy(firefly);
                    // Clearing goalView means later openings throw nothing until startFlyingToGoal
                    // gives a new goal.
                    goalView = null;
                }));
            }
        }
    }

    void StartJarOpening(TweenCallback callback = null)
    {
        StartCoroutine(CoroutineJarOpening(callback));
    }

    IEnumerator CoroutineJarOpening(TweenCallback callback)
    {
        if (skeletonGraphic != null)
        {
            gameObject.transform.SetAsLastSibling();

            skeletonGraphic.AnimationState.ClearTrack(0);

            string animationName = flyAmount == 3 ? "open jar-3 fireflies" : (flyAmount == 2 ? "open jar-2 fireflies" : "open jar-1 firefly");
            TrackEntry entry = skeletonGraphic.AnimationState.SetAnimation(0, animationName, false);
            if (entry != null)
            {
                // The clip starts 0.4 s in and plays at half speed; the Complete handler restores
                // normal speed before calling OnJarOpen.
                entry.AnimationStart = .4f;
                entry.TimeScale = .5f;
                entry.Complete += delegate (TrackEntry step)
                {
                    entry.TimeScale = 1f;
                    OnJarOpen();
                };

                yield return new WaitForSeconds(entry.Animation.Duration / 2f);
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        this.goalView = goalView;
        this.goalData = goalData;
        // Only the last firefly opens the jar here; with more left, onChanged drives the opening.
        if (flyAmount == 1)
        {
            StartJarOpening();
        }
    }
}
