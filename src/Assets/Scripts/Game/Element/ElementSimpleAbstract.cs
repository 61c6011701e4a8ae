/// <summary>
/// Colorable, movable element base that only passes its type to the base constructor.
/// </summary>
public abstract class ElementSimpleAbstract : ElementColorableAbstract, IElementMovable
{
    public ElementSimpleAbstract(ElementType type): base(type)
    {
        
    }

    
}
