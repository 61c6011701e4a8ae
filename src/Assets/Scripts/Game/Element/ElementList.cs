using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Typed list of grid elements. ElementMatches extends it with a shape.
/// </summary>
public class ElementList : List<IElement> {
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementList"/> class with collection of elements.
    /// </summary>
    /// <param name="collection">Collection of elements.</param>
    public ElementList(IEnumerable<IElement> collection)
        : base(collection)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementList"/> class that is empty and has the default initial capacity.
    /// </summary>
    public ElementList()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementList"/> class that is empty and has the specified initial capacity.
    /// </summary>
    /// <param name="capacity">The initial capacity of the ElementList.</param>
    public ElementList(int capacity)
        : base(capacity)
    {
    }
}
