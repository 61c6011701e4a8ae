/// <summary>
/// Whether an element sits on the ground or in the air.
/// </summary>
public enum ElementPhysicalLocation
{
    GROUND,
    AIR,
}
