/*
 * Color flower blocker whose charge is its list of petal colors rather than a stored number. On
 * reuse it gets one petal per element color, up to the creator's ELEMENT_COLORS_MAX. A hit by a
 * colorable activator removes the petal of that color, tells the view which color went, and
 * scores. Once the last petal is gone, the base resist runs. SetCharge does nothing, so only petal
 * removal changes the charge.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementColorFlower: ElementResistibleAbstract
{
    public ElementColorFlower(): base(ElementType.COLOR_FLOWER, 0)
    {
        ColorPetals = new List<ElementColor>();
    }

    [Inject(ElementType.COLOR_FLOWER)]
    public override IPool elementPool { get; set; }

    public List<ElementColor> ColorPetals { get; private set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    public override int GetCharge() { return ColorPetals.Count; }

    public override void onInstantiated()
    {
        base.onInstantiated();
        initCharge(elementCreator.ELEMENT_COLORS_MAX);
    }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, 0); } }

    protected override void SetCharge(int newCharge) {}

    public override void initCharge(int charge)
    {
        // Clamps the request into 0..ELEMENT_COLORS_MAX. For example, a request of 10 with a
        // maximum of 5 gives 5, and a negative request gives 0.
        int max = System.Math.Max(0, System.Math.Min(charge, elementCreator.ELEMENT_COLORS_MAX));
        MaxCharge = max;

        ColorPetals.Clear();
        // Walks enum values upward from 0, skipping NONE and duplicates. It stops when max petals
        // are collected or the next integer is not a defined ElementColor, so the enum running out
        // can leave fewer than max petals.
        for (int i = 0; ColorPetals.Count() < max && System.Enum.IsDefined(typeof(ElementColor), i); ++i)
        {
            ElementColor color = (ElementColor)i;
            if (color != ElementColor.NONE && !ColorPetals.Contains(color)) { ColorPetals.Add(color); }
        }
    }

    protected override bool resist(IElement activator)
    {
        bool success = true;

        IElementColorable thatColorable = activator as IElementColorable;
        // A non-colorable activator, or a color no longer on the flower, leaves the flower
        // unchanged while still returning true.
        if (thatColorable != null)
        {
            ElementColor thatColor = thatColorable.Color;
            bool found = ColorPetals.Remove(thatColor);
            if (found)
            {
                if (ColorPetals.Count > 0)
                {
                    SetElementActive();

                    ElementData metadata = toElementData();
                    // The removed color travels in the option field so the view knows which petal
                    // went.
                    metadata.option = new GoalDescriptor(metadata.type, (int)thatColor); // Hack to send the color

                    viewInterface.onElementChanged(metadata);
                    scoreMeter.score(this, false);
                }
                else
                {
                    success = base.resist(activator);
                }
            }
        }

        return success;
    }
}
