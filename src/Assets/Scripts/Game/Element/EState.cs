/// <summary>
/// The states an element can be in, as IElement.InState takes them.
/// </summary>
public enum EState
{
    NONE,
    CLEARING,
}
