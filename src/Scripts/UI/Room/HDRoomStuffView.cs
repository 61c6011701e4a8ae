/*
 * Drives one purchasable room item: up to three child variants, a selector button that opens its
 * price list, and purchase state from the room data and the player's saved item. Awake links the
 * selector and finds the variant children; Initialize then sets price data, purchased state and
 * the visible variant, and turns purchasing off. Later calls open purchasing, place the price
 * label and pulse the selector.
 */
using System;
using UnityEngine;
using DG.Tweening;

public sealed class HDRoomStuffView : MonoBehaviour
{
    private const int VARIANT_COUNT = 3;

    /// <summary>
    /// Children named "Stuff-1" to "Stuff-3", found in Awake; a missing child stays null and is
    /// skipped.
    /// </summary>
    private GameObject stuffVariant1;
    private GameObject stuffVariant2;
    private GameObject stuffVariant3;

    [Serializable]
    public struct StuffPreview
    {
        public Sprite variant1;
        public Sprite variant2;
        public Sprite variant3;
    }
    
    [SerializeField]
    public StuffPreview preview;

    [SerializeField]
    private HDRoomStuffSelectorView stuffSelector;

    [SerializeField]
    private Transform stuffDetailPosition;

    private RoomStuff roomStuff;
    private bool stuffIsPurchased;
    private bool purchaseIsEnabled;
    /// <summary>
    /// 0-based index into the three variants; GetVariant reads 0 for any value outside 0 to 2.
    /// </summary>
    private int activeVariantIndex;

    private bool isStarStuff;

    void Awake()
    {
        if (stuffSelector != null)
        {
            // Gives the selector this view so its click can name the item.
            stuffSelector.Initialize(this);
        }

        stuffVariant1 = Find("Stuff-1");
        stuffVariant2 = Find("Stuff-2");
        stuffVariant3 = Find("Stuff-3");
    }

    GameObject Find(string name)
    {
        GameObject result = null;
        Transform transform = gameObject.transform.Find(name);
        if (transform != null)
        {
            result = transform.gameObject;
        }
        return result;
    }

    void SetPriceLabelPosition(HDStuffPriceLabel priceLabel)
    {
        if (priceLabel != null && priceLabel.transform != null)
        {
            // The label goes to the detail anchor if set, else 2.3 units above the selector, else
            // the origin; hiPos always gets the selector position.
            Vector2 labelPosition = Vector2.zero;

            if (stuffDetailPosition != null)
            {
                labelPosition = stuffDetailPosition.transform.position;
            }
            else if (stuffSelector != null)
            {
                labelPosition = stuffSelector.transform.position;
                labelPosition.y += 2.3f;
            }

            priceLabel.hiPos = stuffSelector.transform.position;
            priceLabel.transform.position = labelPosition;
        }
    }

    public string GetName()
    {
        if (gameObject != null)
        {
            return gameObject.name;
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// Price, order and dependency getters return 0, 0 or empty before Initialize sets the room
    /// data.
    /// </summary>
    public int GetPrice()
    {
        if (roomStuff != null)
        {
            return roomStuff.price;
        }
        else
            return 0;
    }

    public int GetStuffOrder()
    {
        if (roomStuff != null)
        {
            return roomStuff.purchaseOrder;
        }
        else
            return 0;
    }

    public string GetDependentStuffName()
    {
        if (roomStuff != null)
        {
            return roomStuff.requiredStuff;
        }
        else
            return string.Empty;
    }

    public bool GetPurchased()
    {
        return stuffIsPurchased;
    }

    public bool GetPurchaseEnabled()
    {
        // A purchased item always reads as not purchasable.
        return stuffIsPurchased ? false : purchaseIsEnabled;
    }

    public bool SetPurchaseEnabled(bool value)
    {
        // Purchased items force false; the result also shows or hides the selector button.
        purchaseIsEnabled = stuffIsPurchased ? false : value;
        SetSelectorActive(purchaseIsEnabled);
        return purchaseIsEnabled;
    }

    public bool IsStarStuff()
    {
        return isStarStuff;
    }

    /// <summary>
    /// With no saved item, variant 0 is chosen but hidden. A variant shows only when purchased, and
    /// purchasing starts off until SetPurchaseEnabled(true). nonStarStuff defaults to true, so
    /// items are non-star unless false is passed.
    /// </summary>
    public void Initialize(RoomStuff roomStuff, HDPlayerRoom.Stuff playerStuff, bool nonStarStuff = true)
    {
        this.roomStuff = roomStuff;

        stuffIsPurchased = playerStuff != null && playerStuff.isPurchased;

        SetVariantActive(playerStuff == null ? 0 : playerStuff.optionIndex, stuffIsPurchased);

        SetPurchaseEnabled(false);

        isStarStuff = !nonStarStuff;
    }

    /// <summary>
    /// Only the child whose index matches is shown, and only when active is true; passing false
    /// hides all three.
    /// </summary>
    public void SetVariantActive(int index, bool active = true)
    {
        activeVariantIndex = index;

        if (stuffVariant1 != null)
        {
            stuffVariant1.SetActive(activeVariantIndex == 0 ? active : false);
        }

        if (stuffVariant2 != null)
        {
            stuffVariant2.SetActive(activeVariantIndex == 1 ? active : false);
        }

        if (stuffVariant3 != null)
        {
            stuffVariant3.SetActive(activeVariantIndex == 2 ? active : false);
        }
    }

    public int GetVariant()
    {
        if (activeVariantIndex < 0 || activeVariantIndex > 2)
        {
            activeVariantIndex = 0;
        }

        return activeVariantIndex;
    }

    void SetSelectorActive(bool value = true)
    {
        if (stuffSelector != null)
        {
            stuffSelector.SetActive(value);
        }
    }

    /// <summary>
    /// Sets only the flag; the selector keeps its state until SetPurchaseEnabled runs, which then
    /// turns it off.
    /// </summary>
    public void SetPurchased()
    {
        if (!stuffIsPurchased)
        {
            stuffIsPurchased = true;
        }
    }

    /// <summary>
    /// Does nothing without a label or before Initialize; otherwise fills name and price, then
    /// positions the label.
    /// </summary>
    public void UpdateDetail(HDStuffPriceLabel priceLabel)
    {
        if (priceLabel != null && roomStuff != null)
        {
            priceLabel.UpdateStuffName(roomStuff.name);
            priceLabel.UpdateStuffPrice(roomStuff.price);
            SetPriceLabelPosition(priceLabel);
        }
    }

    /// <summary>
    /// Returns null when the selector is missing or hidden; otherwise a 0.2 second punch of 0.1
    /// scale with 3 vibrations.
    /// </summary>
    public Tweener HighlightSelector()
    {
        Tweener tweener = null;
        if (stuffSelector != null && stuffSelector.GetActive())
        {
            tweener = stuffSelector.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 3, 1f).SetEase(Ease.InBack);
        }
        return tweener;
    }

    public Vector3 GetSelectorPosition()
    {
        // Gives the origin when there is no selector.
        Vector3 selectorPosition = Vector3.zero;
        if (stuffSelector != null)
        {
            selectorPosition = stuffSelector.transform.position;
        }

        return selectorPosition;
    }
}
