/*
 * Resistible blocker of type BLOCKER_STONE_HEAD, built with charge 0, whose clear override does
 * nothing.
 */
using strange.extensions.pool.api;

public sealed class ElementBlockerStoneHead : ElementResistibleAbstract
{
	public ElementBlockerStoneHead() : base(ElementType.BLOCKER_STONE_HEAD, 0) { }

	[Inject(ElementType.BLOCKER_STONE_HEAD)]
	public override IPool elementPool { get; set; }

	public override void clear (bool visible = true) {
	}

}
