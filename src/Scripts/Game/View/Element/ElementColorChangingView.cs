/*
 * Colour-changing element view. On change it plays prechange, swaps the Spine skin to the new
 * colour when that clip completes, then plays postchange. Only after postchange completes does it
 * pass the change to the base class. Destruction plays the particle effect and finishes 0.1
 * seconds later.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;

public sealed class ElementColorChangingView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    [SerializeField]
    ParticleSystem psDestroyElement;

    public override void onChanged(ElementData elementData)
    {
        skeletonGraphic.AnimationState.SetAnimation(0, "prechange", false).Complete += delegate (TrackEntry a) {
            // The skin is swapped only once prechange completes, so the old colour stays visible
            // throughout it.
            SetColor((ElementColor)elementData.color);
            skeletonGraphic.AnimationState.SetAnimation(0, "postchange", false).Complete += delegate (TrackEntry b){
                base.onChanged(elementData);
            };
        };
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        SetColor((ElementColor)elementData.color);
        skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
    }


    void runPSDestroy()
    {
        if (psDestroyElement != null)
        {
            psDestroyElement.Play();
        }
    }

    public override void startDestroying()
    {
        runPSDestroy();
        Invoke("onFinishDestroying", 0.1f);
    }


    /// <summary>
    /// Maps each of the six colours to a lower-case skin name; other values leave the skin
    /// unchanged.
    /// </summary>
    void SetColor(ElementColor color)
    {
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
    }
}
