/*
 * Builds and manages the row of hand-booster buttons. Each created booster gets an instance of the
 * prefab, stored in a map keyed by booster type. The instance is parented under the landscape
 * container at once and initialised one frame later with its sprite, its amount and the list's
 * enabled state. The other public methods look items up by type in that map and pass enable,
 * select and amount changes on to each item's HandBoosterAssetView.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public sealed class HandBoosterAssetListView : View {
    const int HAND_BOOSTER_COUNT = 2;

    [Serializable]
    struct HandBoosterSprites {
        public Sprite hummer;
        public Sprite brush;
        public Sprite supercolor;
    }

    /// <summary>
    /// Holds one entry per booster type, compared with BoosterTypeComparer. Creating the same type
    /// twice points the entry at the newer instance.
    /// </summary>
    private Dictionary<BoosterType, GameObject> handBoosterAssetMap = new Dictionary<BoosterType, GameObject>(4, new BoosterTypeComparer());

    [SerializeField]
    private GameObject Prefab;

    [SerializeField]
    private GameObject landscapeParent;

    [SerializeField]
    private HandBoosterSprites boosterSprites;


    public void onHandBoosterAssetCreated(BoosterType target, int amount)
    {
        // This is null when the prefab lacks a HandBoosterAssetView, and then nothing is created
        // or stored.
        GameObject itemPrefab = getPrefab();
        if (itemPrefab != null)
        {
            GameObject instance = Instantiate(itemPrefab);
            handBoosterAssetMap[target] = instance;
            IEnumerator initCoroutine = initItem(instance, target, amount);
            StartCoroutine(initCoroutine);
        }
    }


    private GameObject setItemParent (GameObject item)
    {
        GameObject parent = gameObject;

        // Portrait/Landscape parent selection.
        parent = landscapeParent;

        // Joining the parent's ToggleGroup keeps at most one booster toggle on at a time.
        item.GetComponent<Toggle>().group = parent.GetComponent<ToggleGroup>();

        if (parent != null)
        {
            item.transform.SetParent(parent.transform);
            // SetParent keeps the world scale, so the local scale is reset for the layout.
            item.transform.localScale = Vector3.one;
        }

        return parent;
    }

    private GameObject getPrefab()
    {
        GameObject prefab = null;
        if (Prefab != null)
        {
            HandBoosterAssetView prefabView = Prefab.GetComponent<HandBoosterAssetView>();
            if (prefabView != null)
            {
                prefab = Prefab;
            }
        }
        return prefab;
    }

    private IEnumerator initItem(GameObject instance, BoosterType target, int amount)
    {
        setItemParent(instance);
        // The view is only filled in after the frame ends. It reads the list's enabled flag at
        // that point, so a list-wide change made before then is picked up, while a per-item
        // setting made earlier is overwritten.
        yield return new WaitForEndOfFrame();

        HandBoosterAssetView handBoosterAssetView = instance.GetComponent<HandBoosterAssetView>();
        if (handBoosterAssetView != null)
        {
            Sprite sprite = null;
            // Types without a sprite field get a null sprite.
            switch (target)
            {
                case BoosterType.HUMMER:
                    sprite = boosterSprites.hummer;
                    break;
                case BoosterType.BRUSH:
                    sprite = boosterSprites.brush;
                    break;
                case BoosterType.SUPER_COLOR:
                    sprite = boosterSprites.supercolor;
                    break;
                default:
                    break;
            }
            handBoosterAssetView.init(target, sprite, amount, enabled);
        }
    }
    /// <summary>
    /// Sets this list's flag and every item's flag to the same value. Items still waiting for init
    /// take that value from the list.
    /// </summary>
    public void onGridEnabled(bool enable)
    {
        enabled = enable;

        for (int i = 0, handBoosterAssetCount = handBoosterAssetMap.Count(); i < handBoosterAssetCount; ++i)
        {
            GameObject handBoosterAssetObject = handBoosterAssetMap.Values.ElementAt(i);
            if (handBoosterAssetObject != null)
            {
                HandBoosterAssetView handBoosterAssetView = handBoosterAssetObject.GetComponent<HandBoosterAssetView>();
                if (handBoosterAssetView)
                {
                    handBoosterAssetView.setEnabled(enable);
                }
            }
        }
    }

    /// <summary>
    /// Enables the list and, among the created items, only the one whose BoosterType equals target.
    /// Items still waiting for init will start enabled whatever their type.
    /// </summary>
    public void onEnabledOnly(BoosterType target)
    {
        enabled = true;

        for (int i = 0, handBoosterAssetCount = handBoosterAssetMap.Count(); i < handBoosterAssetCount; ++i)
        {
            GameObject handBoosterAssetObject = handBoosterAssetMap.Values.ElementAt(i);
            if (handBoosterAssetObject != null)
            {
                HandBoosterAssetView handBoosterAssetView = handBoosterAssetObject.GetComponent<HandBoosterAssetView>();
                if (handBoosterAssetView)
                {
                    bool enable = handBoosterAssetView.BoosterType == target;
                    handBoosterAssetView.setEnabled(enable);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the type was never created or its object has been destroyed.
    /// </summary>
    public HandBoosterAssetView getHandBoosterAssetView(BoosterType target)
    {
        HandBoosterAssetView handBoosterAssetView = null;
        GameObject handBoosterAssetObject = null;
        bool entryExist = handBoosterAssetMap.TryGetValue(target, out handBoosterAssetObject);
        if (entryExist && handBoosterAssetObject != null)
        {
            handBoosterAssetView = handBoosterAssetObject.GetComponent<HandBoosterAssetView>();
        }
        return handBoosterAssetView;
    }

    /// <summary>
    /// Types that were never created are ignored.
    /// </summary>
    public void onHandBoosterAssetAmountChanged(BoosterType target, int amount)
    {
        HandBoosterAssetView handBoosterAssetView = getHandBoosterAssetView(target);
        if (handBoosterAssetView)
        {
            handBoosterAssetView.onAssetAmountChanged(amount);
        }
    }

    public void onHandBoosterSelected(BoosterType target, bool selected)
    {
        HandBoosterAssetView handBoosterAssetView = getHandBoosterAssetView(target);
        if (handBoosterAssetView)
        {
            handBoosterAssetView.setSelected(selected);
        }
    }
}
