/*
 * Holds the goal prefabs and fill sprites assigned in the inspector and hands them out through
 * getters.
 */
using UnityEngine;

public class GoalListView : strange.extensions.mediation.impl.View
{
    private const int GOAL_COUNT = 4;

    [SerializeField]
    private GameObject goalViewPrefab;

    [SerializeField]
    private GameObject goalViewSignPrefab;

    [SerializeField]
    private Sprite[] goalViewFillSprites;

    public GameObject GetBasketPrefab()
    {
        return this.goalViewPrefab;
    }

    public Sprite[] GetBasketFillSprites()
    {
        // A missing array comes back empty, so callers can loop without a null check.
        return this.goalViewFillSprites == null ? new Sprite[] { } : this.goalViewFillSprites;
    }

    public GameObject GetSignPrefab()
    {
        return this.goalViewSignPrefab;
    }
}
