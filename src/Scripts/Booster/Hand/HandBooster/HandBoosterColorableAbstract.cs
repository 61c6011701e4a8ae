/*
 * Hand booster that carries an element color. The color starts as NONE in the constructor, then
 * init, run after injection, replaces it with a random color from the element creator.
 */
using UnityEngine;

public abstract class HandBoosterColorableAbstract : HandBoosterAbstract, IElementColorable
{
	public HandBoosterColorableAbstract(BoosterType boosterType) : base(boosterType) {
		Color = ElementColor.NONE;
	}
	[Inject(BoosterType.NONE)]
	public override BoosterCommand booster { get; set; }
	public ElementColor Color { get; set; }
	[Inject] public ElementCreator elementCreator { get; set; }

	[PostConstruct]
	public void init() {
		Color = elementCreator.RandomColor();
	}
}
