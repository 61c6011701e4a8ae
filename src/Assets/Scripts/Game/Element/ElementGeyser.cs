/*
 * Double-size spreadable geyser that starts at charge 2 and may spread up to twice. Goals key it
 * by type and current charge, and the geyser-keyed spreadable mechanic drives it.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementGeyser: ElementSpreadableAbstract
{
    public static readonly ElementSize size = ElementSize.Double;

    public static class CHARGE
    {
        public const byte MAX = 2;
        public const byte DEFAULT = 2;
    }

    public const byte MAX_SPREADS = 2;

    public ElementGeyser(): base(ElementType.GEYSER, CHARGE.DEFAULT, MAX_SPREADS) {}

    [Inject(ElementType.GEYSER)]
    public override MechanicSpreadableAbstract mechanic { get; set; }

    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, 0, GetCharge()); } }
    public override ElementSize Size { get { return size; } }
}
