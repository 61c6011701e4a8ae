/*
 * Vertical stripe booster element: hands its element and booster type to the booster base and gets
 * a type-keyed injected pool.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementBoosterStripeVertical: ElementBoosterAbstract
{
    public ElementBoosterStripeVertical(): base(ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL) {}
    [Inject(ElementType.BOOSTER_STRIPE_VERTICAL)]
    public override IPool elementPool { get; set; }
}
