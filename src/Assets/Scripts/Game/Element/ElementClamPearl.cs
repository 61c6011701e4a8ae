/*
 * Movable, matchable pearl that matches only other ElementClamPearl instances, and only where the
 * base matching rule also holds.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementClamPearl: ElementMatchableAbstract, IElementMovable
{
    public ElementClamPearl(): base(ElementType.CLAM_PEARL) {}

    [Inject(ElementType.CLAM_PEARL)]
    public override IPool elementPool { get; set; }

    protected override bool isMatched(IElement pattern)
    {
        return pattern is ElementClamPearl && base.isMatched(pattern);
    }
}
