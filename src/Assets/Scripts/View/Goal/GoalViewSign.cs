/*
 * A sign-style goal view that pulses only its icon rather than the whole object, and reports
 * itself as SIGN.
 */
using DG.Tweening;
using UnityEngine;

public sealed class GoalViewSign : GoalView
{
    public override void AnimateTaking(GoalData? goalData = null)
    {
        var image = GetImage();

        // Scales up to 112% over 0.25s and back in 0.1s, then applies the result.
        var sequence = DOTween.Sequence()
            .Append(image.transform.DOScale(Vector3.one * 1.12f, .25f))
            .Append(image.transform.DOScale(Vector3.one, .1f));

        if (goalData != null)
        {
            sequence.AppendCallback(() => OnGoalResultChanged((GoalData)goalData));
        }
    }

    public override GoalViewType GetGoalViewType()
    {
        return GoalViewType.SIGN;
    }
}
