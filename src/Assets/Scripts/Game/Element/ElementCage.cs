/*
 * Cage blocker built on the shared cage base with charge 0 and a type-keyed injected pool.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementCage: ElementCageAbstract
{
    public ElementCage(): base(ElementType.CAGE, 0) {}

    [Inject(ElementType.CAGE)]
    public override IPool elementPool { get; set; }
}
