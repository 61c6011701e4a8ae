/*
 * Absorbs hits with a charge counter before the element is cleared. The charge resets to MaxCharge
 * on instantiation, and onHit passes boostable senders or successful ElementMatches to resist,
 * which spends one charge per hit and clears the element once none is left.
 */
using System;

public abstract class ElementResistibleAbstract : ElementAbstract, IElementResistible
{
    private int charge;

    public ElementResistibleAbstract(ElementType elementType, int maxCharge = 0) : base(elementType)
    {
        MaxCharge = maxCharge;
    }

    public override bool IsShuffling
    {
        get { return false; }
    }

    public override void onInstantiated()
    {
        base.onInstantiated();
        charge = this.MaxCharge;
    }

    public override GoalDescriptor GoalDescriptor
    {
        // Built with color 0 and the current charge, so the goal key changes as hits land.
        get { return new GoalDescriptor(Type, 0, this.GetCharge()); }
    }

    public virtual int MaxCharge { get; protected set; }

    public virtual void initCharge(int value)
    {
        // Clamps into 0..MaxCharge: with MaxCharge 3, initCharge(5) gives 3 and initCharge(-1)
        // gives 0.
        this.charge = Math.Max(0, Math.Min(value, this.MaxCharge));
    }

    public virtual int GetCharge()
    {
        return this.charge;
    }

    protected virtual void SetCharge(int newCharge)
    {
        this.charge = newCharge;
        SetElementActive();
        CompleteChange();
    }

    /// <summary>
    /// With charge 2, three hits go 2 to 1, 1 to 0, then clear; only the clearing hit returns
    /// false.
    /// </summary>
    protected virtual bool resist(IElement activator = null)
    {
        bool result = true;
        int charge = GetCharge();

        if (charge > 0)
        {
            SetCharge(charge - 1);
            scoreMeter.score(this);
        }
        else
        {
            result = false;
            SetElementActive();
            clear();
        }
        return result;
    }

    protected override bool onHit(object sender)
    {
        bool isAffected = false;

        if (sender is IBoostable)
        {
            resist(sender as IElement);
            isAffected = true;
        }
        else
        {
            var elementMatches = sender as ElementMatches;
            if (elementMatches != null && elementMatches.Success)
            {
                IElement activator = elementMatches[0];
                resist(activator);
                isAffected = true;
            }
        }
        return isAffected;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.charge = GetCharge();
        return data;
    }
}
