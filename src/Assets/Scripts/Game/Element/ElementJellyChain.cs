/*
 * Jelly chain: a one-charge cage that is matchable through the element it protects. It clears only
 * at zero charge. It takes hits only from boosters or from successful match groups that include
 * it. It matches a pattern exactly when its protected element does.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementJellyChain: ElementCageAbstract, IElementMatchable
{
    const byte MAX_CHARGE = 1;

    public ElementJellyChain(): base(ElementType.JELLY_CHAIN, MAX_CHARGE) {}

    [Inject(ElementType.JELLY_CHAIN)]
    public override IPool elementPool { get; set; }

    public override void clear(bool visible = true)
    {
        if (GetCharge() == 0) { base.clear(visible); }
    }

    protected override bool onHit(object sender)
    {
        bool success = false;
        if (sender is IBoostable) { success = base.onHit(sender); }
        else
        {
            ElementMatches matches = sender as ElementMatches;
            if (matches != null && matches.Success && matches.Contains(this)) { success = base.onHit(sender); }
        }

        return success;
    }

    public IElement Matches(IElement pattern)
    {
        IElementMatchable thatMatchable = getProtegee() as IElementMatchable;
        // Returns this chain rather than the protected element, so the match is credited to the
        // chain. With no protected element, or a non-matchable one, the result is null.
        return thatMatchable == null || thatMatchable.Matches(pattern) == null ? null : this;
    }
}
