/*
 * Hands out ElementPayoutView instances for the grid, reusing any whose GameObject is inactive and
 * otherwise cloning a prefab that init loads, under the parent init gives.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the payout views of the grid: a view is used again once its message is over
/// </summary>
public sealed class ElementPayoutPool
{
    private GameObject prototype;
    private Transform parent;
    private List<ElementPayoutView> payoutViews;

    public ElementPayoutPool()
    {
        payoutViews = new List<ElementPayoutView>(16);
    }

    public void init(Transform parent)
    {
        this.parent = parent;
        prototype = Resources.Load<GameObject>(Path.Combine("prefab", "element-payout-view"));
    }

    public ElementPayoutView GetInstance(CellRC rc, GoalDescriptor goalDescriptor)
    {
        ElementPayoutView result = null;

        // A view is free once inactive; ElementPayoutView turns itself off when its rise tween
        // ends, so it returns to use here.
        foreach (ElementPayoutView payoutView in payoutViews)
        {
            if (payoutView != null && !payoutView.gameObject.activeSelf)
            {
                result = payoutView;
                break;
            }
        }

        // Before init, or when the prefab did not load, nothing is created and null is returned.
        if (result == null && prototype != null && parent != null)
        {
            GameObject instance = Object.Instantiate(prototype, parent);
            result = instance.GetComponent<ElementPayoutView>();
            if (result != null)
            {
                payoutViews.Add(result);
            }
        }

        return result;
    }
}
