/// <summary>
/// An element that holds another element, its protegee, readable and settable.
/// </summary>
public interface IElementCageable
{
    IElement getProtegee();

    void setProtegee(IElement protegee);
}
