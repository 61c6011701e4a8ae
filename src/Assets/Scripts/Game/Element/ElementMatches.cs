/*
 * An element list that records the shape of a match; a non-empty list counts as a successful
 * match.
 */
using UnityEngine;

public sealed class ElementMatches : ElementList{

    public ElementMatches() : base (5){
    }

    /// <summary>
    /// Copies both the elements and the shape.
    /// </summary>
    public ElementMatches(ElementMatches that) : base (that) {
        Shape = that.Shape;
    }

    public bool Success { get { return Count > 0; } }

    public MatchShape Shape;

    public ElementMatches Copy()
    {
        return new ElementMatches(this);
    }

    /// <summary>
    /// This hides List.Clear, so Shape resets only when the method is called through an
    /// ElementMatches reference.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        Shape = MatchShape.NONE;
    }
}
