/// <summary>
/// Forwards retain to every charging flower before the base retain, and forwards release to every
/// flower; onRelease does not call the base.
/// </summary>
public sealed class MechanicChargingFlower : MechanicElementAbstract
{
    public MechanicChargingFlower() : base(ElementType.BLOCKER_CHARGING_FLOWER)
    {
    }

    protected override bool onRetain()
    {
        foreach(ElementChargingFlower flower in Elements)
            flower.retain();
        
        return base.onRetain();
    }

    protected override void onRelease()
    {
        foreach (ElementChargingFlower flower in Elements)
            flower.release();
    }
}
