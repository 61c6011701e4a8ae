/*
 * Restarts a looping Spine UI animation at a random point when this object is clicked. Each frame
 * it checks for a mouse release and raycasts in 2D against its own collider; OnClick can also be
 * called directly.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SpineClicker : MonoBehaviour {
    public SkeletonGraphic skeletonGraphic;

    public string animationName;

    private float duration;

    private void Start() {
        // An empty name turns off both the duration lookup and click playback.
        if (animationName != string.Empty) {
            duration = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName).duration;
        }
    }

    public void OnClick() {
        if (animationName != string.Empty) {
            TrackEntry t = skeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
            // Starts the loop at a random time between 0 and the clip's length.
            t.TrackTime = Random.Range(0, duration * 100) / 100;
        }
    }

    private void Update() {
        if (Input.GetMouseButtonUp(0)) {
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero-direction raycast only tests which collider contains the point.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.collider != null && hit.collider.gameObject == gameObject) {
                OnClick();
            }
        }
    }
}
