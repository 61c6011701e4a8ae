/*
 * Ice generator view whose ResetView hook is called on init and on each state change but is empty,
 * so only the base class's handling applies.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementIceGeneratorView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;

    public ElementIceGeneratorView() : base()
    {
    }

    void ResetView(ElementData elementData)
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }
}
