/*
 * Shows a charging crystal whose Spine skin follows the element colour and whose animation follows
 * its charge. Charge 1 plays the normal idle, while charge 0 plays the charged idle and switches
 * the glow particles on. A later change to charge 0 plays a hit and turns the glow on. The glow is
 * switched off again when destruction finishes.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementChargingCrystalView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;
    public ParticleSystem psGlow;

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        ElementColor color = (ElementColor)elementData.color;
        if (color == ElementColor.BLUE)
            skeletonGraphic.Skeleton.SetSkin("blue");
        if (color == ElementColor.GREEN)
            skeletonGraphic.Skeleton.SetSkin("green");
        if (color == ElementColor.ORANGE)
            skeletonGraphic.Skeleton.SetSkin("orange");
        if (color == ElementColor.PURPLE)
            skeletonGraphic.Skeleton.SetSkin("purple");
        if (color == ElementColor.RED)
            skeletonGraphic.Skeleton.SetSkin("red");
        if (color == ElementColor.YELLOW)
            skeletonGraphic.Skeleton.SetSkin("yellow");

        // Only charges 1 and 0 pick an animation; any other value keeps the current one. Both
        // idles play once rather than looping.
        if (elementData.charge == 1)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "norm idle", false);
        }else if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "charge idle", false);
            psGlow.gameObject.SetActive(true);
        }
    }

    public override void onChanged(ElementData elementData)
    {
        if(elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);
            psGlow.gameObject.SetActive(true);
        }
        base.onChanged(elementData);
    }

    protected override void onFinishDestroying() {
        if (psGlow != null)
        {
            psGlow.gameObject.SetActive(false);
        }
        base.onFinishDestroying();


    }
}
