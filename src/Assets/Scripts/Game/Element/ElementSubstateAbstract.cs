/// <summary>
/// Elements on the SUBSTATE layer; a hit from a boostable, matchable or ElementBlockerCocos sender
/// clears them, while any other sender, or the element itself, leaves them untouched and makes
/// onHit return false.
/// </summary>
public abstract class ElementSubstateAbstract : ElementAbstract
{
    public ElementSubstateAbstract(ElementType elementType) : base(elementType)
    {
    }

    public override ElementLayer LayerDefault
    {
        get { return ElementLayer.SUBSTATE; }
    }
    
    protected override bool onHit(object sender)
    {
        bool isAffected = false;

        // prevents reverse clearing: stop backwards hit
        if (sender != this)
        {
            if (sender is IBoostable || sender is IElementMatchable || sender is ElementBlockerCocos)
            {
                clear();
                isAffected = true;
            }
        }
        return isAffected;
    }
}
