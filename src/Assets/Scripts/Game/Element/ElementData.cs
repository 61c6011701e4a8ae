/*
 * Value snapshots of an element passed to the view. ElementData can carry one nested child, such
 * as a cage's protegee, as ElementChildData, which has no child field of its own, so nesting stops
 * one level deep. Implicit conversions copy the shared fields both ways.
 */
using UnityEngine;

public struct ElementData
{
    public Token token;
    public ElementType type;
    public int color;
    public int charge;
    public ElementSize size;
    public CellRC rc;
    public ElementLayer layer;
    public bool isSwappable;
    public GoalDescriptor option;
    
    public ElementChildData child;

    public bool active;

    /// <summary>
    /// Packs or unpacks the rc and layer pair as a CellHolder.
    /// </summary>
    public CellHolder Holder {
        get { return new CellHolder(rc, layer); }
        set {
            rc = value.rc;
            layer = value.layer;
        }
    }

    public ElementData(ElementChildData data)
    {
        token = data.token;
        type = data.type;
        color = data.color;
        charge = data.charge;
        size = data.size;
        rc = data.rc;
        layer = data.layer;
        isSwappable = data.isSwappable;
        option = data.option;
        // Converting from child data always yields no child, so a round trip through
        // ElementChildData drops any nested child.
        child = default(ElementChildData);
        active = data.active;
    }

    public static implicit operator ElementData(ElementChildData value)
    {
        return new ElementData(value);
    }
}

public struct ElementChildData
{
    public Token token;
    public ElementType type;
    public int color;
    public int charge;
    public ElementSize size;
    public CellRC rc;
    public ElementLayer layer;
    public bool isSwappable;
    public GoalDescriptor option;
    public bool active;

    /// <summary>
    /// Copies every field except child, which this struct doesn't have.
    /// </summary>
    public ElementChildData(ElementData elementData)
    {
        this.token = elementData.token;
        this.type = elementData.type;
        this.color = elementData.color;
        this.charge = elementData.charge;
        this.size = elementData.size;
        this.rc = elementData.rc;
        this.layer = elementData.layer;
        this.isSwappable = elementData.isSwappable;
        this.option = elementData.option;
        this.active = elementData.active;
    }

    public static implicit operator ElementChildData(ElementData elementData)
    {
        return new ElementChildData(elementData);
    }
}
