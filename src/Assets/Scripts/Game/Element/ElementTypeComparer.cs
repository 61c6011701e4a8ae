/*
 * Compares ElementType values with == and hashes each by its int value.
 */
using System.Collections.Generic;

public struct ElementTypeComparer : IEqualityComparer<ElementType>
{
    public bool Equals(ElementType x, ElementType y)
    {
        return x == y;
    }

    public int GetHashCode(ElementType obj)
    {
        return (int)obj;
    }
}
