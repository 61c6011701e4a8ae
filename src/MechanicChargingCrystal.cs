/// <summary>
/// Spawns charging crystals from the top border with an optional color; the parameterless
/// createElement asks for ElementColor.NONE.
/// </summary>
public sealed class MechanicChargingCrystal : MechanicSpawnableAbstract
{
    public MechanicChargingCrystal() : base(ElementType.CHARGING_CRYSTAL, SpawningBorder.TOP)
    {

    }

    public override IElement createElement()
    {
        return createElement(ElementColor.NONE);
    }

    public IElement createElement(ElementColor color)
    {
        IElement    element = base.createElement();

        elementCreator.EnsureElementColor(element, color);

        return      element;
    }
}
