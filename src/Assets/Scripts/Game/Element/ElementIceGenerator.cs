/*
 * Chargeable ice generator with charge 0. Every hit asks the ice mechanic to retain ice, completes
 * the change, and reports success.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementIceGenerator: ElementChargeableAbstract
{
    public ElementIceGenerator(): base(ElementType.ICE_GENERATOR, 0) {}

    [Inject]
    public MechanicIce mechanic { get; set; }

    [Inject(ElementType.ICE_GENERATOR)]
    public override IPool elementPool { get; set; }

    protected override bool resist(IElement activator)
    {
        mechanic.RetainIce();
        CompleteChange();
        return true;
    }
}
