/*
 * Movable egg that is left out of shuffling. It clears only when the egg-nest mechanic does not
 * hold it. While held, clear just marks its action complete.
 */
using System.Linq;
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementEgg: ElementAbstract, IElementMovable
{
    public ElementEgg(): base(ElementType.EGG) {}

    [Inject(ElementType.EGG)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicEggNest mechanic { get; set; }

    public override bool IsShuffling { get { return false; } }

    public override void clear(bool visible = true)
    {
        if (!mechanic.Contains(this)) { SetElementActive(); base.clear(visible); }
        else { SetActionComplete(); }
    }
}
