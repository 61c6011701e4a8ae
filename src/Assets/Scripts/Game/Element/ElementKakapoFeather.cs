using strange.extensions.pool.api;
using strange.extensions.injector.api;

/// <summary>
/// Feather cleared through the kakapo feather mechanic. When clearing is allowed and the mechanic
/// finds a kakapo, the feather's view is aimed at that kakapo, the kakapo is marked active, and a
/// move is signalled. The base clear then runs.
/// </summary>
public sealed class ElementKakapoFeather: ElementSimpleAbstract
{
    public ElementKakapoFeather(): base(ElementType.KAKAPO_FEATHER) {}

    [Inject(ElementType.KAKAPO_FEATHER)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicKakapoFeather mechanic { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    public override void clear(bool visible = true)
    {
        if (mechanic.canClear(this))
        {
            IElement thatKakapo = mechanic.FindKakapo();
            if (thatKakapo != null) { viewInterface.SetElementTarget(Token, thatKakapo.Token); thatKakapo.SetElementActive(); viewInterface.onElementMoved(false); }

            base.clear(visible);
        }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
