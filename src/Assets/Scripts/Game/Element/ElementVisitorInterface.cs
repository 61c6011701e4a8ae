/// <summary>
/// A visitor that IElement.Accept hands an element to.
/// </summary>
public interface ElementVisitorInterface
{
    void VisitElement(IElement element);
}
