/*
 * Compares layers by value and hashes each one as its int value.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ElementLayerComparer : IEqualityComparer<ElementLayer>
{
    public bool Equals(ElementLayer x, ElementLayer y)
    {
        return x == y;
    }

    public int GetHashCode(ElementLayer obj)
    {
        return (int)obj;
    }
}
