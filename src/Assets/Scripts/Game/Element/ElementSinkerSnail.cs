/*
 * Snail sinker: the sinker base wired with a snail-keyed pool and a snail-keyed sinker mechanic,
 * both injected by its element type.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementSinkerSnail: ElementSinkerAbstract
{
    public ElementSinkerSnail(): base(ElementType.SINKER_SNAIL) {}

    [Inject(ElementType.SINKER_SNAIL)]
    public override IPool elementPool { get; set; }

    [Inject(ElementType.SINKER_SNAIL)]
    public override MechanicSinker mechanic { get; set; }
}
