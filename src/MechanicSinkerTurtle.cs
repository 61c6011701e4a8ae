/// <summary>
/// Sinker mechanic for the turtle type, spawned from the top border.
/// </summary>
public sealed class MechanicSinkerTurtle : MechanicSinker
{
    public MechanicSinkerTurtle() : base(ElementType.SINKER_TURTLE)
    {
    }
}
