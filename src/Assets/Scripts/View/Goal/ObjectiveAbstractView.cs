/*
 * Base for the views that show a level's goals. InitCurrent stores, in the static current, the
 * first found view whose serialized place type matches, then initialises it from the level
 * config's objective; subclasses build their display in init.
 */
using UnityEngine;

/// <summary>
/// Shows the goals of the level objective; the current one takes the elements that fly into a goal.
/// </summary>
public abstract class ObjectiveAbstractView : strange.extensions.mediation.impl.View
{
    public static ObjectiveAbstractView current { get; private set; }

    [SerializeField]
    private ObjectivePlaceType placeType;

    public static void InitCurrent(ObjectivePlaceType placeType)
    {
        // Cleared first, so that when no view matches, current is null rather than the view from
        // an earlier call.
        current = null;

        foreach (Object found in FindObjectsOfType(typeof(ObjectiveAbstractView)))
        {
            ObjectiveAbstractView objectiveView = found as ObjectiveAbstractView;
            if (objectiveView != null && objectiveView.placeType == placeType)
            {
                current = objectiveView;
                break;
            }
        }

        if (current != null)
        {
            current.init(HDGlobal.LevelConfig.Objective.ToLevelObjectiveData());
        }
    }

    protected abstract void init(LevelObjectiveData objectiveData);

    public abstract void OnGoalResultChanged(GoalData goalData);

    public abstract bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData);
}
