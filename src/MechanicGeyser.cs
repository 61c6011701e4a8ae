/// <summary>
/// Spreadable geyser mechanic with no spread element type. Geysers are created with a charge and a
/// spread quantity. Each spread from a geyser yields a random booster: integer rolls 0–29 give a
/// random stripe, 30–59 a square and 60–99 a flyer, so 30%, 30% and 40%.
/// </summary>
public sealed class MechanicGeyser : MechanicSpreadableAbstract
{
    public MechanicGeyser() : base(ElementType.GEYSER, ElementType.NONE)
    {
    }


    public IElement CreateGeyser(int spreadQuantity, int charge = ElementGeyser.CHARGE.DEFAULT)
    {
        IElement geyser = base.createElement(charge);

        if (geyser is ElementGeyser)
            (geyser as ElementGeyser).SetSpreadQuantity(spreadQuantity);

        return geyser;
    }

    public override IElement CreateSpread(ElementSpreadableAbstract originElement)
    {
        IElement    retval  = null;

        ElementGeyser   geyser  = originElement as ElementGeyser;

        if (geyser != null)
        {
            int index = UnityEngine.Random.Range(0, 100);
            BoosterType boosterType = (index < 30) ? elementCreator.randomStripeBoosterType()
                : ((index < 60) ? BoosterType.SQUARE : BoosterType.FLYER);

            retval = elementCreator.createBooster(boosterType);
        }

        return retval;
    }
}
