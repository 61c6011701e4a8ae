/// <summary>
/// Spreadable cactus mechanic whose spread type is the cactus flower. A cactus is created with a
/// charge and a flower kind. When it spreads, the cactus-flower mechanic makes a flower of the
/// origin cactus's kind, or of kind NONE if the origin is not a cactus.
/// </summary>
public sealed class MechanicCactus : MechanicSpreadableAbstract
{
    [Inject]
    public MechanicCactusFlower mechanicCactusFlower
    { get; set; }

    public MechanicCactus() : base(ElementType.CACTUS, ElementType.CACTUS_FLOWER)
    {
    } 


    public IElement CreateCactus(ElementCactusFlower.Kind kind, int charge=1)
    {
        IElement cactus = base.createElement(charge);

        if (cactus is ElementCactus)
            (cactus as ElementCactus).SetFlowerColor(kind);

        return cactus;
    }

    public override IElement CreateSpread(ElementSpreadableAbstract originElement)
    {
        ElementCactusFlower.Kind kind   = ElementCactusFlower.Kind.NONE;

        ElementCactus   cactus          = originElement as ElementCactus;

        if (cactus != null)
            kind = cactus.GetFlowerColor();

        return mechanicCactusFlower.createElement(kind);
    }

}
