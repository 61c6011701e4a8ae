/// <summary>
/// Spreadable clam mechanic whose spread element type is the clam pearl.
/// </summary>
public sealed class MechanicClamPearl : MechanicSpreadableAbstract
{
    public MechanicClamPearl() : base(ElementType.CLAM, ElementType.CLAM_PEARL)
    {
    }

}
