/*
 * Takes over removal: the box reports its action complete at once, plays its Spine hit animation,
 * and deletes itself from the grid after 70% of that animation, for example 0.7 s for a 1 s hit.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Collections;

public sealed class ElementSurpriseBoxView : ElementViewAbstract
{
    [SerializeField] SkeletonGraphic skeletonGraphic;
    [SerializeField] ParticleSystem psSurpriseBoxDestroy;

    public override bool Remove()
    {
        gridView.SetElementActionComplete(this.Token);

        StartCoroutine(CoroutineDestruction());

        return true;
    }

    private IEnumerator CoroutineDestruction()
    {
        // Without a skeleton or a track nothing is yielded, so the deletion runs inside the
        // StartCoroutine call itself.
        if (skeletonGraphic != null)
        {
            TrackEntry track = skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);
            if (track != null)
            {
                float hitDuration = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("hit").duration;
                yield return new WaitForSeconds(hitDuration * 0.7f);
            }
        }

        if (skeletonGraphic != null)
            skeletonGraphic.AnimationState.SetEmptyAnimations(0);
        gridView.DeleteElement(this);
    }
}
