/// <summary>
/// Movable element base tied to a sinker mechanic; while the mechanic contains the element, clear
/// only marks the action complete instead of clearing it, and it never reports shuffling.
/// </summary>
public abstract class ElementSinkerAbstract : ElementAbstract, IElementMovable
{
    public ElementSinkerAbstract(ElementType elementType) : base(elementType)
    {
    }

    public abstract MechanicSinker mechanic { get; set; }

    public override bool IsShuffling
    {
        get { return false; }
    }

    public override void clear(bool visible = true)
    {
        if(mechanic.Contains(this))
        {
            SetActionComplete();
            return;
        }

        base.clear(visible);
    }
}
