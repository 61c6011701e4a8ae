/// <summary>
/// A flyer booster element tied to the flyer element type, with its pool injected under that type.
/// </summary>
public sealed class HDElementBoosterFlyer : ElementBoosterAbstract
{
    public  HDElementBoosterFlyer () :  base(ElementType.BOOSTER_FLYER, BoosterType.FLYER)
    {
    }

    [Inject(ElementType.BOOSTER_FLYER)]
    public override strange.extensions.pool.api.IPool      elementPool
                                              { get; set; }
}
