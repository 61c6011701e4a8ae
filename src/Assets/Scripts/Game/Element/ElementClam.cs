/*
 * Spreadable clam built with MAX_CHARGE and MAX_PEARL_SPREADS and driven by the clam-keyed
 * spreadable mechanic.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementClam: ElementSpreadableAbstract
{
    public const byte MAX_PEARL_SPREADS = 3;
    const byte MAX_CHARGE = 1;

    public ElementClam(): base(ElementType.CLAM, MAX_CHARGE, MAX_PEARL_SPREADS) {}

    [Inject(ElementType.CLAM)]
    public override MechanicSpreadableAbstract mechanic { get; set; }
}
