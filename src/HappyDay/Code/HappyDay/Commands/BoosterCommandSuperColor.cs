/*
 * Handles the super-color booster. Alone, it picks a colour (its own, else the activator's, else
 * random) and rainbow-shoots every passive top element of that colour, clearing matching boosters
 * and hitting the rest. Paired with another booster, it turns every passive element of its colour
 * into a booster of the activator's type and activates them all after 0.2 s; paired with another
 * super-color, it hits every passive top element. In the first two cases grid.RetainDisabled(true)
 * is held until each path passes false.
 */
using UnityEngine;

public sealed class BoosterCommandSuperColor : BoosterCommand
{

	[Inject] public ElementReplaceCommand elementReplaceCommand { get; set; }
	[Inject] public HandBoosterSubject handBoosterSubject { get; set; }

	/// <summary>
	/// Activates the by boosters.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="rc">Rc.</param>
	public override void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
	{
        if (booster is IHandBooster)
        {
            // For a hand booster the subject is told the type and the activator's cell before the
            // normal handling; this reads activator.RC, so an activator must be present here.
            handBoosterSubject.SetBoosterType(booster.BoosterType, activator.RC);
        }
        IBoostable activatorBooster = AssertBooster(activator);
        if (activatorBooster != null)
        {
            switch (activatorBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.DIAGONALS:
                case BoosterType.SQUARE:
                case BoosterType.FLYER:
                    // Any regular booster activator spreads its type over the super-color's
                    // colour; super-color+super-color hits the whole board, with the activator
                    // passed first.
                    activateSuperColorByBooster(booster, activatorBooster);
                    break;
                case BoosterType.SUPER_COLOR:
                    HitAllCells(activatorBooster, booster);
                    break;
            }
        }
        else
        {
            IElementColorable superColorBoosterTarget = booster as IElementColorable;
            IElementColorable activatorColorBooster = activator as IElementColorable;
            // Colour priority: the super-color's own colour, then the activator's, then a random
            // colour from elementCreator.
            ElementColor color = superColorBoosterTarget == null ? (activatorColorBooster == null ? elementCreator.RandomColor() : activatorColorBooster.Color) : superColorBoosterTarget.Color;
            HitColorElements(color, booster);
        }
	}

	/// <summary>
	/// Activates the supercolor by booster.
	/// </summary>
	/// <param name="supercolor">Supercolor.</param>
	/// <param name="activator">Activator.</param>
	private bool activateSuperColorByBooster(IBoostable supercolor, IBoostable activator)
	{
		bool result = false;
		
		if (activator is IElement) {
			IElement activatorElement = (IElement)activator;
			// Released in HitBoosters after its final 0.5 s wait.
			grid.RetainDisabled(true);
			BoosterType type = activator.BoosterType;
			ElementList boosterList = new ElementList();
			ElementActivity elementActivity = elementActivityList.Create("SuperColor + Booster Replace");
			elementActivity.OnComplete(null);
			IElementColorable colorCube = supercolor as IElementColorable;
			// ElementColor.NONE when the super-color has no colour; getColorElements passes it
			// through EnsureColor before matching.
			ElementColor color = (colorCube != null) ? colorCube.Color : ElementColor.NONE;
			ElementList elementColorGroup = getColorElements(color);
			foreach (IElement element in elementColorGroup) {
				if (element != null && element.IsPassive())
				{
					element.SetElementActive();
					// Each matching passive element is replaced in its holder by a new booster
					// marked active, the removed element goes into this activity, and the view
					// animates the swap.
					IElement booster = createBoosterReplacement(element, type);
					boosterList.Add(booster);
					CellHolder gridCellHolder = element.Holder;
					grid.RemoveElement(element);
					elementActivity.Add(element);
					grid.setElement(booster, gridCellHolder);
					booster.SetElementActive();
					viewInterface.elementReplacingStart(new ElementReplaceData(element.Token, booster.toElementData()));
				}
			}
            elementColorGroup.Clear();

            StartCoroutine(HitBoosters(boosterList, supercolor, activatorElement));

			result = true;
		}
		
		return result;
	}

	private System.Collections.IEnumerator HitBoosters(System.Collections.Generic.IEnumerable<IElement> boosterList, IBoostable supercolor, IElement activator)
	{
        yield return new WaitForSeconds(0.2f);

		ElementActivity activity = elementActivityList.Create("SuperColor + Booster Activation");
        ElementList activeHitBoosters = new ElementList(99);
        // The activator leads the list and is added without the passive check that filters each
        // replacement.
        activeHitBoosters.Add(activator);
        foreach (IElement element in boosterList)
        {
			if (element != null && element.IsPassive() && grid.hasCell(element.RC))
            {
                element.SetElementActive();
				activity.Add(element);
                activeHitBoosters.Add(element);
            }
        }

		// Grass spreads from the super-color and activator, the super-color is cleared visibly,
		// then all boosters are hit with no source booster.
		grid.SpreadGrass(new IElement[] { supercolor as IElement, activator }, activeHitBoosters);

        clearBooster(supercolor, activity, true);

		grid.HitActiveElements(activeHitBoosters, null);

		yield return new WaitForSeconds(0.5f);
		grid.RetainDisabled(false);
	}

	/// <summary>
	/// Gets the booster replacement.
	/// </summary>
	/// <returns>The <see cref="IElement"/>.</returns>
	/// <param name="element">Replacement element.</param>
	/// <param name="boosterType">Booster type.</param>
	private IElement createBoosterReplacement(IElement element, BoosterType boosterType)
	{
		IElement replacement = null;
		
		IElementColorable colorableElement = element as IElementColorable;
		
		if (colorableElement != null)
		{
			if (boosterType == BoosterType.STRIPE_HORIZONTAL || boosterType == BoosterType.STRIPE_VERTICAL) {
				// Stripe types are re-rolled for each replacement through randomStripeBoosterType;
				// a non-colourable element gives null.
				boosterType = elementCreator.randomStripeBoosterType();
			}
			replacement = elementCreator.createBooster(boosterType);
		}

		return replacement;
	}

	///<summary>
	/// Get elements group by list of elements and color
	/// </summary>
	/// <returns>The color element group.</returns>
	/// <param name="color">Color.</param>
	private ElementList getColorElements(ElementColor color = ElementColor.NONE)
	{
		ElementList elementGroup = new ElementList(81);
		elementCreator.EnsureColor(ref color);
		// Matches only top elements that are ElementSimpleAbstract with exactly the ensured
		// colour; capacity 81 is only an initial size.
		grid.ForEachTop(element =>
			{
				ElementSimpleAbstract sColorbaleElement = element as ElementSimpleAbstract;
				if (sColorbaleElement != null && sColorbaleElement.Color == color)
				{
					elementGroup.Add(element);
				}
				return true;
			}
		);

		return elementGroup;
	}

	/// <summary>
	/// Hits the color elements.
	/// </summary>
	/// <param name="elementColor">Element color.</param>
	/// <param name="supercolor">Supercolor.</param>
	private void HitColorElements(ElementColor elementColor, IBoostable supercolor)
	{
		grid.RetainDisabled(true);
		ElementActivity activity = elementActivityList.Create("Supercolor + Color");
		System.Collections.Generic.List<Token> elementsOfShooting = new System.Collections.Generic.List<Token>(81);
		ElementList activeHitElements = new ElementList(81);
		ElementList activeHitBoosters = new ElementList(10);
		grid.ForEachTop(element => 
			{
				IElementColorable elementColorable = element as IElementColorable;
				// The super-color itself is skipped; matched boosters and plain elements are kept
				// apart so boosters are cleared while plain elements are hit.
				if (element != supercolor && element.IsPassive() && grid.hasCell(element.RC) && elementColorable != null && elementColorable.Color == elementColor) {
					element.SetElementActive();
					activity.Add(element);
					elementsOfShooting.Add(element.Token);
					if (element is IBoostable)
					{
						activeHitBoosters.Add(element);
					}
					else
					{
						activeHitElements.Add(element);
					}
				}
				return true;
		});

		IElement supercolorElement = supercolor as IElement;
		if (supercolorElement != null) {
			CellRC supercolorCell = supercolorElement.RC;
			clearBooster(supercolor, activity, false);

			// With only boosters matched there is no rainbow: they are grassed and cleared right
			// away.
			if (activeHitElements.Count > 0) {
				viewInterface.ShootRainbow(supercolorElement.Token, elementsOfShooting, 
					() =>
					{
						// Fire SuperColors first..
						grid.SpreadGrass(supercolorCell, activeHitBoosters);
                        // Boosters are cleared visibly first, then plain elements are grassed and
                        // hit with the super-color as source, and the retain is released.
                        foreach (IElement element in activeHitBoosters)
                        {
                            clearBooster(element as IBoostable, null, true);
                        }

						// ...and then other boosters and simple elements
						grid.SpreadGrass(supercolorCell, activeHitElements);

						grid.HitActiveElements(activeHitElements, supercolor);
						grid.RetainDisabled(false);
					}
				);
			} else {
				grid.SpreadGrass(supercolorCell, activeHitBoosters);
                foreach (IElement element in activeHitBoosters)
                {
                    clearBooster(element as IBoostable, null, true);
                }
                grid.RetainDisabled(false);
			}
		} else {
			// Without a super-color element there is no origin to shoot from, so elements are hit
			// and boosters cleared at once.
			grid.HitActiveElements(activeHitElements, supercolor);
			foreach (IElement element in activeHitBoosters)
			{
				clearBooster(element as IBoostable, null, true);
			}
			grid.RetainDisabled(false);
		}
	}

	/// <summary>
	/// Hits the all cells.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	public void HitAllCells(IBoostable booster, IBoostable activator)
	{
        ElementActivity activity = elementActivityList.Create("SuperColor + SuperColor");
        ElementList activeHitBoosters = new ElementList(81);        
        ElementList activeHitElements = new ElementList(81);
		// Every passive top element on the grid is activated and recorded; both super-colors are
		// cleared, then boosters are hit with no source and the rest with booster as source.
		grid.ForEachTop(element =>
            {
				if (element != null && element.IsPassive() && grid.hasCell(element.RC))
                {
                    element.SetElementActive();
                    activity.Add(element);
                    if (element is IBoostable)
                    {
                        activeHitBoosters.Add(element);
                    }
                    else
                    {
                        activeHitElements.Add(element);
                    }
                }
                return true;
            }
        );

        clearBooster(booster, activity, true);
        clearBooster(activator, activity, true);
        
        grid.HitActiveElements(activeHitBoosters, null);
        grid.HitActiveElements(activeHitElements, booster);
	}

}
