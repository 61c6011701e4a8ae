/*
 * Drives a three-stage Spine stone. On init, charge 2, 1 and 0 show the stage 1, 2 and 3 idle
 * animations. Each drop in charge plays the matching hit animation with a particle burst.
 * Destruction plays the stage 3 hit and hands off to the base removal 0.1 seconds later.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementStoneView : ElementViewAbstract
{
    [SerializeField] SkeletonGraphic skeletonGraphic;
    [SerializeField] ParticleSystem psStoneDestroy;


    public override void init(ElementData elementData)
    {
        base.init(elementData);
        if (skeletonGraphic != null)
        {
            // Charges outside 0 to 2 leave whatever animation the skeleton already has.
            if(elementData.charge == 2)
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 idle", false);
            else if (elementData.charge == 1)
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 idle", false);
            else if (elementData.charge == 0)
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 idle", false);
        } 
    }

    public override void onChanged(ElementData elementData)
    {
        if(skeletonGraphic != null  && psStoneDestroy != null)
        {
            if(elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 hit", false);
                psStoneDestroy.Play();
            }
            else if (elementData.charge == 0)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 hit", false);
                psStoneDestroy.Play();
            }
        }
        base.onChanged(elementData);
    }

    public override void startDestroying()
    {
        if (skeletonGraphic != null && psStoneDestroy != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 hit", false);
            psStoneDestroy.Play();
        }
        // Invoke finds the method by its name, so renaming Destroy breaks the removal; the short
        // delay lets the final hit animation start before the grid is told the element is gone.
        base.Invoke("Destroy" ,0.1f);
    }

    void Destroy()
    {
        base.startDestroying();
    }
}
