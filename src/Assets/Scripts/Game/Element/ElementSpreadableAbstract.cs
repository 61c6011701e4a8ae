/*
 * Chargeable elements that spread through a mechanic once their charge is spent. While not
 * retained, a hit spends charge through the base resist; a hit at zero tells the view it is about
 * to spread and retains the element instead of clearing it. Release refills the charge and has the
 * mechanic spread from this element.
 */
using System;

public abstract class ElementSpreadableAbstract : ElementChargeableAbstract
{
    public ElementSpreadableAbstract(ElementType elementType, int maxCharge, int maxSpreads) : base(elementType, maxCharge)
    {
        spreadQuantity = new SpreadQuantity(maxSpreads);
    }

    public abstract MechanicSpreadableAbstract mechanic { get; set; }

    protected virtual SpreadQuantity spreadQuantity { get; set; }

    protected override void onRelease()
    {
        SetCharge(MaxCharge);
        mechanic.SpreadFrom(this);
    }

    protected override void onRetain()
    {
        mechanic.retain();
    }

    protected override bool resist(IElement activator)
    {
        if (!Retain)
        {
            if (GetCharge() > 0)
            {
                base.resist(activator);
            }
            else if (GetCharge() == 0)
            {
                viewInterface.onElementBeforeSpread(this.toElementData());
                retain();
            }
        }
        if (Retain) { SetActionComplete(); }
        return true;
    }

    public void SetSpreadQuantity(int value)
    {
        // The property returns a copy of the struct, so the copy is changed in a local and written
        // back.
        SpreadQuantity quantity = spreadQuantity;
        quantity.SetValue(value);
        spreadQuantity = quantity;
    }

    public int GetSpreadQuantity()
    {
        return spreadQuantity;
    }

    protected struct SpreadQuantity
    {
        public readonly int MAX;
        private int value;

        public SpreadQuantity(int maxValue)
        {
            // MAX is at least 1 and SetValue clamps into 1..MAX: with MAX 3, SetValue(5) gives 3
            // and SetValue(0) gives 1.
            MAX = Math.Max(1, maxValue);
            this.value = MAX;
        }

        public void SetValue(int value)
        {
            this.value = Math.Max(1, Math.Min(value, MAX));
        }

        public static implicit operator int(SpreadQuantity spreadQuantity)
        {
            return spreadQuantity.value;
        }
    }
}
