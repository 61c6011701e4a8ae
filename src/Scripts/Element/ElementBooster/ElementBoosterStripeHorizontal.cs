/*
 * Booster element of type BOOSTER_STRIPE_HORIZONTAL with booster STRIPE_HORIZONTAL, drawn from the
 * pool injected under its element type.
 */
using strange.extensions.pool.api;

public class ElementBoosterStripeHorizontal : ElementBoosterAbstract
{
	public ElementBoosterStripeHorizontal (): base(ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL) { }

	[Inject(ElementType.BOOSTER_STRIPE_HORIZONTAL)]
	public override IPool elementPool { get; set; }
}
