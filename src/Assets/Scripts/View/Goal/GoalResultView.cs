/*
 * A goal view that shows progress as "fact/plan", e.g. 3/10, and switches to done once fact
 * reaches or passes plan.
 */
using UnityEngine;

public sealed class GoalResultView : GoalView
{
    /// <summary>
    /// Null, as passed from Awake, leaves the text untouched.
    /// </summary>
    protected override void SetAmount(GoalData? goalData = null)
    {
        if (goalData != null)
        {
            if (((GoalData)goalData).fact >= ((GoalData)goalData).plan)
            {
                MarkAsDone((GoalData)goalData);
            }
            else
            {
                SetAmountText(((GoalData)goalData).fact + "/" + ((GoalData)goalData).plan);
            }
        }
    }

    /// <summary>
    /// With a check mark the text is cleared; without one it reads plan/plan, e.g. 10/10 even when
    /// fact is 12.
    /// </summary>
    private void MarkAsDone(GoalData goalData)
    {
        if(gCheckMark != null)
        {
            gCheckMark.SetActive(true);
            SetAmountText(string.Empty);
        }
        else
        {
            SetAmountText(goalData.plan + "/" + goalData.plan);
        }
    }
}
