/*
 * Clam view that plays hit 1 when the charge reaches 0. When the charge goes from 0 back to 1, it
 * plays hit 2 frozen for half a second before letting it run.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementClamView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    public override void init(ElementData elementData) {
        base.init(elementData);
        ResetView(elementData);
    }

    int lastCharge = -1;

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    void ResetView(ElementData elementData)
    {
        if (elementData.charge == 0)
        {
            // Invoke with zero delay defers the open clip instead of calling it directly.
            Invoke("AnimateOpen", 0);
        }
        else if (elementData.charge == 1 && lastCharge == 0)
        {
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "hit 2", false);
                // TimeScale 0 pauses the whole animation state, holding hit 2 on its first pose
                // until AnimateClose restores 1 after 0.5 seconds.
                skeletonGraphic.AnimationState.TimeScale = 0;
            }
            
            Invoke("AnimateClose", 0.5f);
        }
        lastCharge = elementData.charge;
    }

    void AnimateOpen()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit 1", false);
        }
    }

    void AnimateClose()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.TimeScale = 1;
        }
    }

  
}
