/// <summary>
/// Sinker mechanic for the snail type, spawned from the top border.
/// </summary>
public sealed class MechanicSinkerSnail : MechanicSinker 
{
    public MechanicSinkerSnail() : base(ElementType.SINKER_SNAIL)
    {
    }
}
