/*
 * Resistible blocker of type BLOCKER_BUSH with a maximum charge of 2.
 */
using strange.extensions.pool.api;

public sealed class ElementBlockerBush : ElementResistibleAbstract
{
	const byte MAX_CHARGE = 2;

	public ElementBlockerBush() : base(ElementType.BLOCKER_BUSH, MAX_CHARGE) { }

	[Inject(ElementType.BLOCKER_BUSH)]
	public override IPool elementPool { get; set; }
}
