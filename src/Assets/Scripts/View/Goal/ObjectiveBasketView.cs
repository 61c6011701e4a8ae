/*
 * The basket form of the objective view. init clones one basket prefab per goal under the goal
 * list, gives it the sprite provider and its goal, and indexes it by the goal's descriptor. Result
 * changes and thrown elements are then routed to the view with the matching descriptor.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ObjectiveBasketView : ObjectiveAbstractView
{
    [Inject]
    public GoalListView goalListView { get; set; }

    [Inject]
    public GoalSpriteProvider goalSpriteProvider { get; set; }

    /// <summary>
    /// Descriptors are matched through GoalDescriptorComparer.
    /// </summary>
    private Dictionary<GoalDescriptor, GoalView> goalViewMap = new Dictionary<GoalDescriptor, GoalView>(new GoalDescriptorComparer());

    protected override void init(LevelObjectiveData objectiveData)
    {
        // Views from an earlier init are destroyed and the map is emptied, so calling init again
        // rebuilds the goals instead of stacking them.
        foreach (GoalView goalView in goalViewMap.Values)
        {
            if (goalView != null)
            {
                Destroy(goalView.gameObject);
            }
        }
        goalViewMap.Clear();

        foreach (GoalData goalData in objectiveData.goals)
        {
            GameObject instance = Instantiate(goalListView.GetBasketPrefab(), goalListView.transform);
            GoalView goalView = instance.GetComponent<GoalView>();
            if (goalView != null)
            {
                goalView.SetGoalSpriteProvider(goalSpriteProvider);
                goalView.init(goalData, this);
                // A repeated descriptor overwrites its entry, so only the later view receives
                // updates.
                goalViewMap[goalData.descriptor] = goalView;
            }
        }
    }

    public override void OnGoalResultChanged(GoalData goalData)
    {
        GoalView goalView;
        if (goalViewMap.TryGetValue(goalData.descriptor, out goalView) && goalView != null)
        {
            goalView.OnGoalResultChanged(goalData);
        }
    }

    public override bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData)
    {
        GoalView goalView;
        if (goalViewMap.TryGetValue(goalData.descriptor, out goalView) && goalView != null)
        {
            elementView.startFlyingToGoal(goalView, goalData);
            return true;
        }

        // Returns false when no live view matches the descriptor; the element is then not sent
        // flying.
        return false;
    }
}
