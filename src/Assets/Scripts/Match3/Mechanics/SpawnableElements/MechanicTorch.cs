/*
 * Clears every torch at once, but only when each torch is burning, meaning its charge is 0. On
 * each release the mechanic recomputes that check, and the resulting flag also gates canClear for
 * torches.
 */
using UnityEngine;

public sealed class MechanicTorch : MechanicElementAbstract
{

    /// <summary>
    /// Set on every onRelease; until then it stays false, so canClear refuses torches.
    /// </summary>
    private bool torchClearingIsEnabled;

    public MechanicTorch() : base(ElementType.TORCH)
    {

    }

    protected override void onRelease()
    {
        base.onRelease();
        this.torchClearingIsEnabled = CheckAllTorchesAreBurning();
        if (torchClearingIsEnabled)
        {
            // A snapshot array is iterated, so changes to Elements while each torch is cleared do
            // not disturb the loop.
            foreach (IElement e in Elements.ToArray())
            {
                e.SetElementActive();
                e.clear(true);
            }
        }

    }

    private bool CheckAllTorchesAreBurning()
    {
        int amountTorch = 0;
        foreach (ElementTorch torch in this.Elements)
        {
            if (torch != null && this.grid.ContainsElement(torch))
            {
                if (torch.GetCharge() == 0)
                {
                    ++amountTorch;
                }
            }
        }
        // Torches that are null or not in the grid are not counted, so they make the check fail.
        // For example, charges 0, 0, 1 give 2 against 3 and return false. With no torches at all,
        // 0 equals 0 and the result is true.
        return amountTorch == this.Elements.Count;
    }


    public override bool canClear(IElement element)
    {
        return torchClearingIsEnabled && base.canClear(element);
    }
}
