/*
 * Ice cage with charge 0 that clears only with the ice mechanic's consent. When removal finishes,
 * the mechanic is told before the base cleanup runs.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementIce: ElementCageAbstract
{
    public ElementIce(): base(ElementType.ICE, 0) {}

    [Inject]
    public MechanicIce mechanic { get; set; }

    [Inject(ElementType.ICE)]
    public override IPool elementPool { get; set; }

    public override void clear(bool visible = true)
    {
        if (mechanic.canClear(this)) { base.clear(visible); }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
