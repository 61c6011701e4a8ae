/*
 * Animates a charging flower by comparing each new charge with the last one stored. A drop to 1 or
 * 0 plays Open 1 or Open 2, and a rise to 1 or 2 plays Close 2 or Close 1. The element is also
 * scaled to 1.2 on x and y at init.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public sealed class ElementChargingFlowerView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;
    /// <summary>
    /// Starts at int.MaxValue so that the first SetCharge from init counts as a drop. An initial
    /// charge of 1 or 0 therefore plays its opening clip, and any other initial charge plays
    /// nothing.
    /// </summary>
    int charge = int.MaxValue;

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        SetCharge(elementData.charge);
        transform.localScale = flowerScale;
    }

    public override void onChanged(ElementData elementData)
    {
        SetCharge(elementData.charge);

        base.onChanged(elementData);
    }

    private Vector3 flowerScale = new Vector3(1.2f,1.2f,1);

    void SetCharge(int newCharge)
    {
        if (skeletonGraphic != null)
        {
            if (charge> newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 1", false);
                }
                else if (newCharge == 0)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 2", false);
                }
            }
            else if (charge< newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 2", false);
                }
                else if (newCharge == 2)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 1", false);
                }
            }
        }
        charge = newCharge;
    }

}
