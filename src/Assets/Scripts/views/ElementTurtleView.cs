/*
 * Runs an idle loop of random Spine animations on the turtle, chained through Unity's Invoke so
 * that only one step is pending at a time. Each step waits 7.0 to 11.9 seconds. It then either
 * blinks, or goes into its shell and pops out after another such wait. After that it chooses again
 * with even odds.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementTurtleView : ElementViewAbstract
{
    [SerializeField] SkeletonGraphic skeletonGraphic;

    protected override void Start()
    {
        base.Start();

        DecideAndPlayNextAnimation();
    }

    private void DecideAndPlayNextAnimation()
    {
        // Random.Range with ints excludes the upper bound, so values 0 to 49 out of 100, exactly
        // half, pick Blink; likewise 0 to 49 divided by 10 adds 0.0 to 4.9 seconds to the delay.
        int randomness = Random.Range(0, 100);
        if (randomness < 50)
            Invoke("Blink", 7f + Random.Range(0, 50) / 10f);
        else
            Invoke("Hide", 7f + Random.Range(0, 50) / 10f);
    }

    void Blink()
    {
        PlayAnimation(SpineAnimation.BLINK);
        DecideAndPlayNextAnimation();
    }

    void Hide()
    {
        PlayAnimation(SpineAnimation.GO_IN);
        // Hide does not choose the next step itself; ReverseHide does, so the turtle always pops
        // out before the next blink or hide.
        Invoke("ReverseHide", 7f + Random.Range(0, 50) / 10f);        
    }

    void ReverseHide()
    {
        PlayAnimation(SpineAnimation.POP_OUT);
        DecideAndPlayNextAnimation();
    }

    private void PlayAnimation(SpineAnimation sAnim)
    {
        if(skeletonGraphic != null)
            skeletonGraphic.AnimationState.SetAnimation(0, GetAnimationName(sAnim), false);
    }

    private string GetAnimationName(SpineAnimation sAnim)
    {
        if (sAnim == SpineAnimation.BLINK)
            return "Out Blink";
        else if (sAnim == SpineAnimation.GO_IN)
            return "Go In";
        else if (sAnim == SpineAnimation.POP_OUT)
            return "Pop Out";
        else if (sAnim == SpineAnimation.IDLE)
            return "Out Idle";
        else
            return string.Empty;
    }

    private float GetAnimationLength(SpineAnimation sAnim)
    {
        var length = 0f;
        if(skeletonGraphic != null)
        {
            var animations = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).animations.Items;
            for (int i = 0; i < animations.Length; i++)
            {
                if(animations[i].Name == GetAnimationName(sAnim))
                {
                    length = animations[i].Duration;
                    break;
                }             
            }
        }
        return length;
    }

    private enum SpineAnimation
    {
        IDLE, BLINK, GO_IN, POP_OUT
    }
}
