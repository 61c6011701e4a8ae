/// <summary>
/// A marker interface with no members; elements opt in by implementing it.
/// </summary>
public interface IElementMovable
{
}
