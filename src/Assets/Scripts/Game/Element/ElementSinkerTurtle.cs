/*
 * Turtle sinker: the sinker base wired with a turtle-keyed pool and a turtle-keyed sinker
 * mechanic, both injected by its element type.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementSinkerTurtle: ElementSinkerAbstract
{
    public ElementSinkerTurtle(): base(ElementType.SINKER_TURTLE) {}

    [Inject(ElementType.SINKER_TURTLE)]
    public override IPool elementPool { get; set; }

    [Inject(ElementType.SINKER_TURTLE)]
    public override MechanicSinker mechanic { get; set; }
}
