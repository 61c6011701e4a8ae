/*
 * Drives a Spine-animated butterfly element on the grid. init picks a colour skin and starts a
 * looping idle after a short random delay. Movement plays a one-shot "fly up" that returns to idle
 * on completion. Destruction is routed into a fly-away that zigzags the element upward through
 * chained DOTween sequences before the grid view deletes it. Every SetAnimation here targets track
 * 0, so each call replaces whatever clip was playing there.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using Spine;

[RequireComponent(typeof(SkeletonGraphic))]
public sealed class ElementButterflyView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;
    protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        skeletonGraphic.AnimationState.ClearTrack(0);
        TrackEntry tr = skeletonGraphic.AnimationState.SetAnimation(0, "fly up", false);
        if (tr != null)
        {
            // Starts the clip 0.9 seconds into its timeline, so only its tail plays before
            // Complete fires and idle resumes.
            tr.AnimationStart = 0.9f;
            tr.Complete += delegate (TrackEntry a)
            {
                StartIdle();
            };
        }
        base.OnBeginMoving(sequence, isWaterTrack);
        // Moving to the last sibling draws this element above the other children of its parent
        // while it moves.
        gameObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Left empty so none of the base class's end-of-move behaviour runs for this element.
    /// </summary>
    protected override void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        SetColor((ElementColor)elementData.color);
        StartIdle();
    }
    void StartIdle()
    {
        StartCoroutine(Idle());
    }

    IEnumerator Idle()
    {
        // A random delay of 0 to 0.5 seconds staggers the idle loops, so elements started in the
        // same frame do not flap in step.
        yield return new WaitForSeconds(Random.Range(0, 0.5f));
        if (skeletonGraphic != null)
        {
            TrackEntry tr = skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
            if (tr != null)
            {
                tr.AnimationStart = 0;
            }
        }
    }

    /// <summary>
    /// Maps each colour to a lower-case skin name; a value outside these six leaves the current
    /// skin unchanged.
    /// </summary>
    void SetColor(ElementColor color)
    {
        if (color == ElementColor.BLUE)
            skeletonGraphic.Skeleton.SetSkin("blue");
        if (color == ElementColor.GREEN)
            skeletonGraphic.Skeleton.SetSkin("green");
        if (color == ElementColor.ORANGE)
            skeletonGraphic.Skeleton.SetSkin("orange");
        if (color == ElementColor.PURPLE)
            skeletonGraphic.Skeleton.SetSkin("purple");
        if (color == ElementColor.RED)
            skeletonGraphic.Skeleton.SetSkin("red");
        if (color == ElementColor.YELLOW)
            skeletonGraphic.Skeleton.SetSkin("yellow");
    }

    public override void startFlyingAway()
    {
        // The action is reported complete before any flight runs; the element is only deleted in
        // the last callback, about two seconds later.
        gridView.SetElementActionComplete(Token);
        skeletonGraphic.AnimationState.ClearTrack(0);
        skeletonGraphic.AnimationState.SetAnimation(0, "fly away", true);
        // An added Canvas with overrideSorting and sortingOrder 5 draws the butterfly above
        // sibling UI during the flight; it is destroyed in the final callback.
        Canvas canvas = skeletonGraphic.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 5;
        // Horizontal drift is 15% of screen height and points toward the centre: an element at
        // positive local x drifts left. For a screen 1000 pixels high, flyingDistanceX is -150 and
        // flyingDistanceY is 200.
        float flyingDistanceX = Screen.height * (transform.localPosition.x >= 0 ? -0.15f : 0.15f);
        float flyingDistanceY = Screen.height * 0.2f;
        // Four 0.5-second legs are chained through callbacks, and each reads the current position.
        // x moves by +half, +half, -half and -half of the drift, ending where it began. y rises by
        // 0.25, 0.25, 0.35 and 0.35 of flyingDistanceY, which is 1.2 times it in total.
        // Alternating InSine and OutSine easing curves the path.
        Sequence seq = DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f, false).SetEase(Ease.InSine)).Join(
            transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f, false).SetEase(Ease.OutSine)).AppendCallback(delegate ()
            {
                DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f, false).SetEase(Ease.OutSine)).Join(
                    transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f, false).SetEase(Ease.InSine)).AppendCallback(delegate ()
                    {
                        DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f, false).SetEase(Ease.InSine)).Join(
                            transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f, false).SetEase(Ease.OutSine)).AppendCallback(delegate ()
                            {
                                DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f, false).SetEase(Ease.OutSine)).Join(
                                    transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f, false).SetEase(Ease.InSine)).AppendCallback(() =>
                                    {
                                        // Only after the last leg is the sorting canvas removed
                                        // and the element deleted from the grid.
                                        Destroy(canvas);
                                        gridView.DeleteElement(this);
                                    });
                            });
                    });
            });
    }

    /// <summary>
    /// Destruction reuses the fly-away, so the element leaves by flying off.
    /// </summary>
    public override void startDestroying()
    {
        startFlyingAway();
    }
}
