/*
 * Base for goal widgets: it holds an objective view and a sprite provider that are set from
 * outside. By default it forwards each goal result change to the objective, either directly or
 * through AnimateTaking.
 */
using UnityEngine;

public abstract class GoalAbstractView : strange.extensions.mediation.impl.View
{
    protected ObjectiveAbstractView objectiveView;
    protected GoalSpriteProvider goalSpriteProvider;

    public abstract GoalViewType GetGoalViewType();

    public void SetGoalSpriteProvider(GoalSpriteProvider goalSpriteProvider)
    {
        this.goalSpriteProvider = goalSpriteProvider;
    }

    public void SetObjective(ObjectiveAbstractView objectiveView)
    {
        this.objectiveView = objectiveView;
    }

    public virtual void init(GoalData goal, ObjectiveAbstractView objectiveView)
    {
        SetObjective(objectiveView);
    }

    public virtual void OnGoalResultChanged(GoalData goalData)
    {
        if (this.objectiveView != null)
        {
            this.objectiveView.OnGoalResultChanged(goalData);
        }
    }

    /// <summary>
    /// The base has no animation, so a given result is applied at once; null does nothing.
    /// </summary>
    public virtual void AnimateTaking(GoalData? goalData = null)
    {
        if (goalData != null)
        {
            this.OnGoalResultChanged((GoalData)goalData);
        }
    }
}
