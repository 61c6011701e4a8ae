/*
 * Plain simple element supplying only its SIMPLE type and a type-keyed injected pool.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementSimple: ElementSimpleAbstract
{
    public ElementSimple(): base(ElementType.SIMPLE) {}

    [Inject(ElementType.SIMPLE)]
    public override IPool elementPool { get; set; }
}
