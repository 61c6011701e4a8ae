/*
 * Booster element of type BOOSTER_DIAGONALS with booster DIAGONALS, drawn from the pool injected
 * for that element type.
 */
using strange.extensions.pool.api;

public class ElementBoosterDiagonals : ElementBoosterAbstract
{
	public ElementBoosterDiagonals (): base(ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS) { }

	[Inject(ElementType.BOOSTER_DIAGONALS)]
	public override IPool elementPool { get; set; }
}
