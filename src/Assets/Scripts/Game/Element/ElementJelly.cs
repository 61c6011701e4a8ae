/*
 * Jelly substate element supplying only its type and a type-keyed injected pool.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementJelly: ElementSubstateAbstract
{
    public ElementJelly(): base(ElementType.JELLY) {}

    [Inject(ElementType.JELLY)]
    public override IPool elementPool { get; set; }
}
