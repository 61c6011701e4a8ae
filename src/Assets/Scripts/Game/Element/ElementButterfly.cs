/*
 * Colorable butterfly that is left out of shuffling and defers to the butterfly mechanic. Clearing
 * goes ahead only when the mechanic allows it, and the mechanic is told when removal finishes,
 * before the base cleanup.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementButterfly: ElementColorableAbstract
{
    public ElementButterfly(): base(ElementType.BUTTERFLY) {}

    [Inject(ElementType.BUTTERFLY)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicButterfly mechanic { get; set; }

    public override bool IsShuffling { get { return false; } }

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
