/*
 * Booster element of type BOOSTER_SQUARE with booster SQUARE, drawn from the pool injected for
 * that element type.
 */
using strange.extensions.pool.api;

public class ElementBoosterSquare : ElementBoosterAbstract
{
	public ElementBoosterSquare (): base(ElementType.BOOSTER_SQUARE, BoosterType.SQUARE) { }

	[Inject(ElementType.BOOSTER_SQUARE)]
	public override IPool elementPool { get; set; }
}
