/*
 * On each state change, plays a hit clip and particle effects for the geyser's new charge, then
 * loops that charge's idle clip.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public sealed class ElementGeyserView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    [SerializeField]
    ParticleSystem psFewer;

    [SerializeField]
    ParticleSystem psMore;

    [SerializeField]
    ParticleSystem psSmoke;

    public ElementGeyserView() : base()
	{
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    // Change animation to the state indicated by elementData.charge
    private void ResetView(ElementData elementData)
    {
        // Charge 2 plays 3 Hit then loops 1 Idle, and stops the smoke. Charge 1 plays 1 Hit then
        // loops 2 Idle, with the fewer-particles effect. Charge 0 plays 2 Hit then loops 3 Idle
        // with 3 Fade on track 2, with more particles and smoke. Any other charge changes nothing.
        if (elementData.charge == 2)
        {
            // After 0.75 s, track 2 is cleared, which removes the 3 Fade loop that charge 0
            // starts.
            DOTween.Sequence().SetDelay(.75f).AppendCallback(delegate ()
            {
                psMore.Play();
                skeletonGraphic.AnimationState.ClearTrack(2);
            });
            psSmoke.Stop();
            skeletonGraphic.AnimationState.SetAnimation(0, "3 Hit", false).Complete += delegate
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "1 Idle", true);
            };
        }
        else if (elementData.charge == 1)
        {
            psFewer.Play();
            psSmoke.Stop();
            skeletonGraphic.AnimationState.SetAnimation(0, "1 Hit", false).Complete += delegate
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "2 Idle", true);
            };
            
        }
        else if (elementData.charge == 0)
        {
            psMore.Play();
            psSmoke.Play();
            skeletonGraphic.AnimationState.SetAnimation(0, "2 Hit", false).Complete += delegate
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "3 Idle", true);
                skeletonGraphic.AnimationState.SetAnimation(2, "3 Fade", true);
            };
        }
    }
}
