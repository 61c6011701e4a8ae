/// <summary>
/// A cage element whose hits only take effect when the sender is an IBoostable; for any other
/// sender onHit returns false.
/// </summary>
public sealed class ElementSteelCage : ElementCageAbstract
{
    public ElementSteelCage () : base(ElementType.STEELCAGE, 0)
    {
    }

    [Inject(ElementType.STEELCAGE)]
    public override strange.extensions.pool.api.IPool       elementPool
                                               { get; set; }

    protected override bool onHit(object sender)
    {
        bool   retval = false;

        if (sender is IBoostable)
            retval = base.onHit(sender);

        return retval;
    }
}
