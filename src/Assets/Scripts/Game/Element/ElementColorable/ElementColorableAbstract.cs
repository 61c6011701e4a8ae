/*
 * Adds a color to matchable elements. Matching requires equal colors, and the color is part of the
 * goal key and the view snapshot. A new instance starts with color NONE.
 */
using UnityEngine;
using strange.extensions.injector.api;

using System;

public abstract class ElementColorableAbstract : ElementMatchableAbstract, IElementColorable {

	public ElementColorableAbstract(ElementType type) : base(type){ }

    public virtual ElementColor Color { get; set; }
    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)Color); } }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Color = ElementColor.NONE;
    }

	protected override bool isMatched(IElement pattern)
	{
        IElementColorable colorable = pattern as IElementColorable;
        // The color test comes first, so a pattern that isn't IElementColorable fails before the
        // base check.
        return (colorable != null && colorable.Color == this.Color) && base.isMatched(pattern);

    }

	public override ElementData toElementData()
	{
        ElementData data = base.toElementData();
        // The view receives the color as its int value.
        data.color = (int)Color;

        return data;
	}

}
