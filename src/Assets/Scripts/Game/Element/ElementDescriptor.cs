/*
 * Value key for an element kind made of type, color and charge, with equality over all three. The
 * comparer reuses the same Equals and GetHashCode for hashed collections.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ElementDescriptor
{
    public ElementType type;
    public int color;
    public int charge;

    public ElementDescriptor(ElementType type, int color = 0, int initialCharge = 0)
    {
        this.type = type;
        this.color = color;
        this.charge = initialCharge;
    }

    public override int GetHashCode()
    {
        // Shift binds tighter than XOR. For charge 1 and color 2: 1<<2 is 4, 4^2 is 6, 6<<2 is 24,
        // and the type's hash is XORed into 24.
        return ((charge<<2 ^ color) <<2 ^ type.GetHashCode());
    }

    public override bool Equals(object obj)
    {
        // Non-descriptor objects compare unequal; otherwise == applies the field comparison.
        return obj is ElementDescriptor && this == (ElementDescriptor)obj;
    }

    public bool Equals(ElementDescriptor elementDescriptor)
    {
        return type == elementDescriptor.type && color == elementDescriptor.color && charge == elementDescriptor.charge;
    }

    public static bool operator ==(ElementDescriptor a, ElementDescriptor b)
    {
        // Return true if the fields match:
        return a.Equals(b);
    }

    public static bool operator !=(ElementDescriptor a, ElementDescriptor b)
    {
        return !(a == b);
    }
}

public struct ElementDescriptorComparer : IEqualityComparer<ElementDescriptor>
{
    public bool Equals(ElementDescriptor x, ElementDescriptor y)
    {
        return x.Equals(y);
    }

    public int GetHashCode(ElementDescriptor obj)
    {
        return obj.GetHashCode();
    }
}
