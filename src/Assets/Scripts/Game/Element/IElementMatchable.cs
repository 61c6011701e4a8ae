/// <summary>
/// An element checked against a pattern element; Matches returns an element.
/// </summary>
public interface IElementMatchable
{
    IElement Matches(IElement pattern);
}
