/*
 * Shows a jelly with up to two chain skeletons. The second chain is hidden on init at charge 0,
 * and plays chain_break when a change brings the charge to 0.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementJellyChainView : ElementRetainAbstractView
{
    [SerializeField]
    Spine.Unity.SkeletonGraphic skeletonGraphic1;

    [SerializeField]
    Spine.Unity.SkeletonGraphic skeletonGraphic2;

    public ElementJellyChainView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        if(elementData.charge == 0 && skeletonGraphic2 != null)
        {
            skeletonGraphic2.gameObject.SetActive(false);
        }
    }

    public override void onChanged(ElementData elementData)
    {
        base.onChanged(elementData);

        if (elementData.charge == 0 && skeletonGraphic2 != null)
        {
            skeletonGraphic2.AnimationState.SetAnimation(0, "chain_break", false);            
        }
    }

    public override void startDestroying()
    {
        // The first chain is moved to the parent so its chain_break clip keeps showing while the
        // base destruction runs; it hides itself when the clip completes.
        skeletonGraphic1.transform.SetParent(transform.parent);
        skeletonGraphic1.AnimationState.SetAnimation(0, "chain_break", false).Complete += delegate
        {
            skeletonGraphic1.gameObject.SetActive(false);
        };
        base.startDestroying();
    }
}
