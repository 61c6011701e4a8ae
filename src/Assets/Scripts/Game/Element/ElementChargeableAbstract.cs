/*
 * A resistible element with a retain flag. retain and release toggle the flag and call their hooks
 * only when the value actually changes; a new instance starts released.
 */
using UnityEngine;

using strange.extensions.injector.api;

public abstract class ElementChargeableAbstract : ElementResistibleAbstract {

	public ElementChargeableAbstract(ElementType elementType, int maxCharge = 0) : base(elementType, maxCharge){ }

    public bool Retain { get; private set; }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Retain = false;
    }

    public void release()
    {
        if (Retain)
        {
            Retain = false;
            onRelease();
        }
    }

    protected virtual void onRelease() { }

    public void retain()
    {
        if (!Retain)
        {
            Retain = true;
            onRetain();
        }
    }

    protected virtual void onRetain() { }
}
