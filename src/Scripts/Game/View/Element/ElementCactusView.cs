/*
 * Renders a cactus with a Spine skeleton whose skin is Blue for blue data and Pink otherwise. Its
 * animations follow the charge: reaching WITH_FLOWER_CHARGE grows a flower into a looping flowered
 * idle, and any other charge replays the flower-spawn clip into a flowerless idle. OnBeforeSpread
 * plays a hit and then a looping shake, unless the spawn clip is still the current one.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public sealed class ElementCactusView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;
    [SerializeField]
    Sprite redCactus;
    [SerializeField]
    Sprite redCactus_noFlower;
    [SerializeField]
    Sprite blueCactus;
    [SerializeField]
    Sprite blueCactus_noFlower;
    Vector3 byScale = new Vector3(0.1f, 0.1f, 0);

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        // Adds 0.1 to x and y on top of the existing scale and leaves z alone; each call to init
        // adds another 0.1.
        gameObject.transform.localScale  += byScale;
        if (elementData.color== (int)(ElementColor.BLUE))
            skeletonGraphic.Skeleton.SetSkin("Blue");
        else
            skeletonGraphic.Skeleton.SetSkin("Pink");
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    public override void OnBeforeSpread()
    {
       // Skips the hit while Flowers Spawn is current, so that clip is not cut short. A track
       // entry must already exist on track 0, because GetCurrent(0) is dereferenced directly.
       if( skeletonGraphic.AnimationState.GetCurrent(0).Animation!=null&& skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name != "Flowers Spawn")
        {
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "Hit 2", false);
            trackEntry.Complete += delegate (TrackEntry a)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "shake", true);
            };
        }
    }

    void ResetView(ElementData elementData)
    {
        if (elementData.charge==ElementCactus.WITH_FLOWER_CHARGE)
        {
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "Flower grow", false);
            trackEntry.Complete += delegate (TrackEntry a)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "idle flower", true);
            };
        }
        else
        {
            // Clearing track 0 first makes Flowers Spawn start fresh instead of mixing from the
            // previous clip.
            skeletonGraphic.AnimationState.ClearTrack(0);
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "Flowers Spawn", false);
            trackEntry.Complete += delegate (TrackEntry a)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "idle no flower", true);
            };
        }
    }
}
