/// <summary>
/// A chargeable torch with a maximum charge of one. Its clearing is gated by the torch mechanic,
/// and it reports itself to that mechanic on removal. A hit while charged goes to the base resist
/// and also calls the mechanic's retain; a hit at zero charge only marks the action complete.
/// Placement in a new holder also calls retain.
/// </summary>
public sealed class ElementTorch : ElementChargeableAbstract
{
    const byte  MAX_CHARGE          = 1;

    /// <summary>
    /// Charge 0 is the lit state and charge 1 the unlit one.
    /// </summary>
    public const byte LIT_CHARGE    = 0;
    public const byte NO_LIGHT_CHARGE = (LIT_CHARGE+1);

    public  ElementTorch() : base(ElementType.TORCH, MAX_CHARGE)
    {
    }

    [Inject(ElementType.TORCH)]
    public override strange.extensions.pool.api.IPool    elementPool         { get; set; }

    [Inject]                public MechanicTorch            mechanic            { get; set; }

    public override void clear (bool visible=true)
    {
        if (mechanic.canClear(this))
            base.clear(visible);
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }

    protected override bool resist(IElement activator=null)
    {
        bool    retval  = true;

        if(0<GetCharge())
        {
            retval = base.resist(activator);
            mechanic.retain();
        }
        else
            SetActionComplete();

        return retval;
    }

    public override bool    SetCellHolder(CellHolder newCellHolder)
    {
        bool    retval  = base.SetCellHolder(newCellHolder);

        if (retval)
            mechanic.retain();

        return retval;
    }
}
