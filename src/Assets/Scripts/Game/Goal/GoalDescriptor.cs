/*
 * Goal key of element type, color and charge, compared field by field; the struct comparer
 * delegates to its Equals and GetHashCode for hashed collections.
 */
using System;
using System.Collections.Generic;

public struct GoalDescriptor
{
    public ElementType elementType;
    public int elementColor;
    public int charge;

    public GoalDescriptor(ElementType elementType, int elementColor = 0, int initialCharge = 0)
    {
        this.elementType = elementType;
        this.elementColor = elementColor;
        this.charge = initialCharge;
    }

    public override int GetHashCode()
    {
        // Shift binds tighter than XOR: charge 1, color 2 gives ((4 ^ 2) << 2) = 24, then XOR with
        // the type's hash.
        return ((charge << 2 ^ elementColor) << 2) ^ elementType.GetHashCode();

    }

    public override bool Equals(Object obj)
    {
        // A null or non-GoalDescriptor argument returns false instead of throwing.
        return (obj is GoalDescriptor) && this == (GoalDescriptor)obj;
    }

    public bool Equals(GoalDescriptor goalDescriptor)
    {
        return elementType == goalDescriptor.elementType &&
            elementColor == goalDescriptor.elementColor &&
            charge == goalDescriptor.charge;
    }

    public static bool operator ==(GoalDescriptor a, GoalDescriptor b)
    {
        // Return true if the fields match:
        return a.Equals(b);
    }

    public static bool operator !=(GoalDescriptor a, GoalDescriptor b)
    {
        return !(a == b);
    }
}

public struct GoalDescriptorComparer : IEqualityComparer<GoalDescriptor>
{
    public bool Equals(GoalDescriptor x, GoalDescriptor y)
    {
        return x.Equals(y);
    }

    public int GetHashCode(GoalDescriptor obj)
    {
        return obj.GetHashCode();
    }

}
