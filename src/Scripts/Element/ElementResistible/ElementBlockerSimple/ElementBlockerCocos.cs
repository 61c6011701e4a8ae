/*
 * Movable resistible blocker of type BLOCKER_COCOS, built with a charge of 0.
 */
using strange.extensions.pool.api;

public class ElementBlockerCocos : ElementResistibleAbstract, IElementMovable
{	
	public ElementBlockerCocos() : base(ElementType.BLOCKER_COCOS, 0) { }
	
	[Inject(ElementType.BLOCKER_COCOS)]
	public override strange.extensions.pool.api.IPool elementPool { get; set; }
}
