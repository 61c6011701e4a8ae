/*
 * Resistible blocker of type BLOCKER_STONE with a maximum charge of 3.
 */
using strange.extensions.pool.api;

public class ElementBlockerStone : ElementResistibleAbstract
{
	const byte MAX_CHARGE = 3;

	public ElementBlockerStone() : base(ElementType.BLOCKER_STONE, MAX_CHARGE) { }

	[Inject(ElementType.BLOCKER_STONE)]
	public override IPool elementPool { get; set; }
}
