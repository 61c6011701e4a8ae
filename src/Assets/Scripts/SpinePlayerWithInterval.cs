/*
 * Runs the same timed play-and-pause cycle for a world-space SkeletonAnimation, with no way to
 * stop it.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpinePlayerWithInterval : MonoBehaviour
{
    public string animationName = "animation";
    public int intervalMin = 5;
    public int intervalMax = 10;

    private float interval;
    
    private SkeletonAnimation skeletonAnimation;

    // Start is called before the first frame update
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        
        // Between intervalMin and just under intervalMax seconds, chosen once for every pause.
        interval = ((intervalMin * 100f) + Random.Range(0, (intervalMax - intervalMin) * 100)) / 100f;
        CoolDown();
    }

    void PlayAnimation() {
        // Clears every track, not only track 1, so any other animation on this skeleton stops each
        // cycle.
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(1, animationName, false).Complete += (TrackEntry a) => {
            Invoke("CoolDown",0f);
        };
    }

    void CoolDown() {
        Invoke("PlayAnimation", interval);
    }
}
