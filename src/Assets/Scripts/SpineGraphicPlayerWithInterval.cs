/*
 * Plays a one-shot Spine UI animation on track 1 repeatedly, with a pause between plays. Start
 * picks a random interval once, CoolDown schedules PlayAnimation after it, and the animation's
 * Complete event schedules the next CoolDown. StopAnimation cancels pending invokes and clears
 * track 1.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpineGraphicPlayerWithInterval : MonoBehaviour
{
    public string animationName = "animation";
    public int intervalMin = 5;
    public int intervalMax = 10;

    private float interval;
    private SkeletonGraphic skeletonGraphic;

    // Start is called before the first frame update
    void Start()
    {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        
        // Integer Random.Range excludes its maximum, so 5 and 10 give 5.00 to 9.99 seconds in 0.01
        // steps; it is chosen once, so every pause has the same length.
        interval = ((intervalMin * 100f) + Random.Range(0, (intervalMax - intervalMin) * 100)) / 100f;
        CoolDown();
    }

    void PlayAnimation() {
        // Clearing track 1 first makes each play start from the beginning.
        skeletonGraphic.AnimationState.ClearTrack(1);
        skeletonGraphic.AnimationState.SetAnimation(1, animationName, false).Complete += (TrackEntry a) => {
            Invoke("CoolDown",0f);
        };
    }

    public void StopAnimation() {
        // Drops whichever of PlayAnimation or CoolDown is pending.
        CancelInvoke();
        skeletonGraphic.AnimationState.ClearTrack(1);
    }

    void CoolDown() {
        Invoke("PlayAnimation", interval);
    }
}
