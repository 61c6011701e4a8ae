/*
 * Chest element view whose Spine animation restarts on every charge change. When collected, it
 * spawns a stuffPrefab object that pops up and then flies to the goal view.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

public sealed class ElementChestView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    [SerializeField]
    public GameObject stuffPrefab;

    public override void onChanged(ElementData elementData)
    {
        skeletonGraphic.AnimationState.ClearTracks();
        // Charge 0 plays Open Eyes once. Any other charge chains Open, Open Idle and Close through
        // Complete handlers, each played once.
        if (elementData.charge == 0)
        {
             skeletonGraphic.AnimationState.SetAnimation(0, "Open Eyes", false);
        }
        else {
            skeletonGraphic.AnimationState.SetAnimation(0, "Open", false).Complete += delegate (TrackEntry a) {
                skeletonGraphic.AnimationState.SetAnimation(0, "Open Idle", false).Complete += delegate (TrackEntry b) {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close", false);
                };
            };
        }
        base.onChanged(elementData);
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        GameObject stuff = Instantiate(stuffPrefab, transform.parent);
        stuff.transform.localPosition = transform.localPosition;
        stuff.transform.position += new Vector3(0, 0.5f);
        stuff.transform.localScale = Vector3.zero;
        // After a 0.2-second delay the object rises 0.2 world units over 0.5 seconds while it
        // scales from zero to full in 0.25 seconds with an overshoot. Only then does it start
        // flying to the goal, and it is destroyed on arrival.
        DOTween.Sequence().SetDelay(0.2f).Append(stuff.transform.DOMoveY(stuff.transform.position.y + 0.2f, 0.5f, false)).Join(
            stuff.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack)).AppendCallback(delegate ()
            {
                StartCoroutine(FlyToObjectAfterBeingCollected(stuff, goalView, goalData, BezierType.QUADRATIC, 0f, delegate ()
                {
                    Destroy(stuff);
                }));
                // The action is reported complete when the pop-up ends, while the flight to the
                // goal is still running.
                gridView.SetElementActionComplete(Token);
            });
    }
}
