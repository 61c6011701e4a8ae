using UnityEngine;

/// <summary>
/// A view that holds the view of the element it retains (a cage, ice or chain over an element)
/// </summary>
public abstract class ElementRetainAbstractView : ElementViewAbstract
{
    private ElementViewAbstract retainedElement;

    public void RetainElement(ElementViewAbstract element)
    {
        retainedElement = element;
        if (element != null)
        {
            element.transform.SetParent(transform);
            element.transform.localPosition = Vector3.zero;
        }
    }

    public ElementViewAbstract ReleaseElement()
    {
        ElementViewAbstract element = retainedElement;
        retainedElement = null;
        return element;
    }

    public override void startDestroying()
    {
        // the retained element stays on the retainer's cell
        ElementViewAbstract element = ReleaseElement();
        if (element != null)
        {
            element.transform.SetParent(transform.parent);
            element.UpdateLocation(Holder);
            gridView.SetElementActionComplete(element.Token);
        }

        base.startDestroying();
    }
}
