/*
 * Integer width-and-height value with value equality, shared 1x1 and 2x2 sizes, and implicit
 * conversion to and from Unity's Vector2.
 */
using System;
using UnityEngine;

[Serializable]
public struct ElementSize
{
    public int width, height;

    public ElementSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public override int GetHashCode()
    {
        // Width 2, height 2 gives (2 << 2) ^ 2 = 8 ^ 2 = 10.
        return (((this.height << 2) ^ this.width));
    }

    public override bool Equals(object obj)
    {
        return this.Equals((ElementSize)obj);
    }

    public bool Equals(ElementSize size)
    {
        return this.width == size.width && this.height == size.height;
    }

    public static bool operator ==(ElementSize leftSize, ElementSize rightSize)
    {
        return leftSize.width == rightSize.width && leftSize.height == rightSize.height;
    }

    public static bool operator !=(ElementSize leftSize, ElementSize rightSize)
    {
        return leftSize.width != rightSize.width || leftSize.height != rightSize.height;
    }

    public override string ToString()
    {
        return string.Format("{0}({1},{2})",this.GetType().Name, width, height);
    }

    /// <summary>
    /// One and Double hand out copies of these values, since ElementSize is a struct.
    /// </summary>
    private static ElementSize unitSize = new ElementSize(1, 1);
    public static ElementSize One
    {
        get { return unitSize; }
    }

    private static ElementSize doubleSize = new ElementSize(2, 2);
    public static ElementSize Double
    {
        get { return doubleSize; }
    }

    public static implicit operator ElementSize(Vector2 vector2)
    {
        // The int casts truncate toward zero, so Vector2(1.9, -2.5) becomes width 1, height -2.
        return new ElementSize((int)vector2.x, (int)vector2.y);
    }

    public static implicit operator Vector2(ElementSize size)
    {
        return new Vector2(size.width, size.height);
    }
}
