/*
 * Inert element of type NONE that ignores hits and clearing. Base setup runs once in the
 * constructor because onInstantiated is overridden to do nothing.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementSpawn: ElementAbstract, IElementMovable
{
    public ElementSpawn(): base(ElementType.NONE)
    {
        base.onInstantiated();
    }

    [Inject(ElementType.NONE)]
    public override IPool elementPool { get; set; }

    protected override bool onHit(object sender) { return false; }

    public override void clear(bool visible = true) {}

    public override void onInstantiated() {}
}
