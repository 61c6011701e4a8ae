/*
 * Creates elements for the grid, mostly by name lookup in the injection binder, and keeps the set
 * of colors random elements may take. The named factory methods funnel into getElementInstance,
 * which prefers a pool bound under the name and otherwise falls back to a direct IElement binding;
 * createResistibleElement also sets an initial charge. Random colors come from availableColors,
 * which SetAvaialableColors must fill before RandomColor can return anything but NONE.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using System.Linq;
using System;

public sealed class ElementCreator {

    public readonly int ELEMENT_COLORS_MAX;
    public ElementCreator()
    {
        // One less than the number of enum values; SetAvaialableColors loops up to and including
        // it, with NONE filtered out later.
        ELEMENT_COLORS_MAX = Enum.GetValues(typeof(ElementColor)).Length - 1;
    }

	[Inject]
	public IInjectionBinder injectionBinder{ get; set; }

	[Inject(ElementType.SIMPLE)]
	public IPool elementSimplePool{ get; set; }
	/// <summary>
	/// An explicit color is kept, and NONE is replaced by a random available color.
	/// </summary>
	public IElement createSimpleElement(ElementColor color = ElementColor.NONE)
	{
		IElement element = elementSimplePool.GetInstance () as IElement;
		EnsureElementColor(element, color);
		return element;
	}
    private List<ElementColor> availableColors = new List<ElementColor>(6);

    public ElementColor EnsureColor(ElementColor defaultColor)
    {
        // NONE means no preference, so it is replaced by a random color; any other value passes
        // through.
        return defaultColor == ElementColor.NONE ? RandomColor() : defaultColor;
    }

    public void EnsureColor(ref ElementColor color)
    {
        color = EnsureColor(color);
    }

    public ElementColor RandomColor()
    {
        ElementColor color = ElementColor.NONE;
        int count = availableColors.Count;
		if (count > 0)
		{
			// The int overload of Random.Range excludes its maximum, so every index from 0 to
			// count-1 is possible.
			int i = UnityEngine.Random.Range(0, count);
			color = availableColors[i];
		}

        // With no colors set, the result stays NONE.
        return color;
    }

	[Inject(ElementType.JELLY)]
	public IPool elementJellyPool{ get; set; }
	public IElement createJelly()
	{
		return elementJellyPool.GetInstance () as IElement;
	}
    private const float VERTICA_STRIPE_BOOSTER_PROBABILITY = 0.5f;

    public BoosterType randomStripeBoosterType()
    {
        BoosterType boosterType;
        // Roughly half the results are vertical; a roll of 0.5 or more gives horizontal.
        if (UnityEngine.Random.Range(0f, 1f) < VERTICA_STRIPE_BOOSTER_PROBABILITY)
        {
            boosterType = BoosterType.STRIPE_VERTICAL;
        }
        else
        {
            boosterType = BoosterType.STRIPE_HORIZONTAL;
        }

        return boosterType;
    }

    public IElement createRandomStripeBooster()
    {
        BoosterType boosterType = randomStripeBoosterType();
        return createBooster(boosterType);
    }

    public IElement createBooster(BoosterType boosterType)
    {
        return getElementInstance(boosterType);
    }

	public IElement createBush(int charge = 0)
	{
		return createResistibleElement (ElementType.BLOCKER_BUSH, charge);
	}

	public IElement CreateChest(int charge = 0)
	{
		return createResistibleElement (ElementType.CHEST, charge);
	}

	public IElement createStone(int charge = 0)
	{
		return createResistibleElement (ElementType.BLOCKER_STONE, charge);
	}

	public IElement createStoneHead()
	{
		return createResistibleElement (ElementType.BLOCKER_STONE_HEAD, 0);
	}

	public IElement createDjembeDrum()
	{
		return createResistibleElement (ElementType.BLOCKER_DJEMBE_DRUM, 0);
	}

	public IElement CreateNest(int charge = 0)
	{
		return createResistibleElement (ElementType.EGG_NEST, charge);
	}

	private IElement createResistibleElement(ElementType elementType, int charge = 0)
	{
        IElement element = getElementInstance(elementType);
        IElementResistible resistible = element as IElementResistible;
        // Elements that don't implement IElementResistible come back without a charge.
        if (resistible != null) { resistible.initCharge(charge); }

        return element;
    }

    public IElement createCocos()
    {
        return getElementInstance (ElementType.BLOCKER_COCOS);
    }

    public IElement createCage()
    {
        return getElementInstance(ElementType.CAGE);
    }

    public IElement createSteelCage()
    {
        return getElementInstance(ElementType.STEELCAGE);
    }

    public IElement createFlowerColor()
    { 
        return getElementInstance(ElementType.COLOR_FLOWER);
    }

    public void EnsureElementColor(IElement element, ElementColor defaultColor = ElementColor.NONE)
    {
        IElementColorable colorableElement = element as IElementColorable;
        if (colorableElement != null)
        {
                // Non-colorable elements are left untouched.
                colorableElement.Color = EnsureColor(defaultColor);
        }
    }

	public IPool getElementPool(object name)
	{
		return injectionBinder.GetInstance<IPool>(name);
	}

    // Please usef for all Injectable element instances creation
    IElement getElementInstance(object name)
    {
        IElement element = null;
        IPool elementPool = getElementPool(name);

        // A pool bound under the name takes priority; otherwise the element is resolved directly
        // under the same name.
        if (elementPool != null) { element = elementPool.GetInstance() as IElement; }
        else { element = injectionBinder.GetInstance<IElement>(name); }
        return element;
    }

    public List<ElementColor> GetAvaialableColors()
    {
        // Returns a copy, so callers can't change the creator's list.
        return new List<ElementColor>(this.availableColors);
    }

    public void SetAvaialableColors(int[] collection)
    {
        // The list is rebuilt from scratch on every call.
        availableColors.Clear();
        if (collection != null && collection.Length > 0)
        {
            ElementColor color;
            foreach (int value in collection)
            {
                color = (ElementColor)value;
                SetColorEnabled(color);
            }
        }
        else
        {
            // Null or empty input enables every color value from 0 to ELEMENT_COLORS_MAX; for an
            // enum of seven values, that is 0 to 6, minus NONE.
            for (int i = 0; i <= ELEMENT_COLORS_MAX; ++i)
            {
                SetColorEnabled((ElementColor)i);
            }
        }
    }

    void SetColorEnabled(ElementColor color, bool enable = true)
    {
        // NONE is never stored, so RandomColor can't pick it from the list; adding an existing
        // color is ignored.
        if (color != ElementColor.NONE)
        {
            if (enable)
            {
                if (!availableColors.Contains(color)) { availableColors.Add(color); }
            }
            else
            {
                availableColors.Remove(color);
            }
        }
    }

    public IElement CreateJellyChain(int charge)
    {
        return createResistibleElement(ElementType.JELLY_CHAIN, charge);
    }

    public IElement CreateFruitPlate()
    {
        return getElementInstance(ElementType.FRUIT_PLATE);
    }

    public IElement CreateStoneRock(int charge = 0)
    {
        return createResistibleElement(ElementType.STONE_ROCK, charge);
    }
}
