/*
 * Flies a coin along a quadratic Bezier curve from its origin, through a control point, to an end
 * point over 0.4 seconds, turning it to face its direction of travel. At the end it calls the
 * callback and deactivates itself. Init resets the timer, so it must be called before each flight.
 */
using UnityEngine;
using DG.Tweening;

public sealed class RewardCoin : MonoBehaviour {
    private static float DURATION = 0.4f;
    private float currentDuration = 0f;
    private Vector3 startPosition = new Vector3(0f, 0f, 0f);
    private Vector3 controlPoint = new Vector3(0f, 0f, 0f);
    private Vector3 endPosition = new Vector3(0f, 0f, 0f);
    private Vector3 prevPosition = new Vector3(0f, 0f, 0f);
    private TweenCallback onComplete;

    public void Init(Vector3 origin, Vector3 controlPoint, Vector3 endPosition, TweenCallback onComplete) {
        transform.position = startPosition = origin;
        this.controlPoint = controlPoint;
        this.endPosition = endPosition;
        this.onComplete = onComplete;
        currentDuration = 0f;
    }

    private void SetSpriteRotation() {
        float angle = 0f;
        float deltaX = transform.position.x - prevPosition.x;
        float deltaZ = transform.position.z - prevPosition.z;

        // An x step near zero would divide by almost nothing, so movement is treated as straight
        // up or down; no movement at all counts as -90.
        if (Mathf.Abs(deltaX) < 0.0001f) {
            if (deltaZ > 0f) {
                angle = 90f;
            } else {
                angle = -90f;
            }
        } else {
            // Atan covers only -90 to 90 degrees, so leftward motion adds 180: a step of (-1, 0,
            // -1) gives 45 + 180 = 225.
            angle = Mathf.Rad2Deg * Mathf.Atan(deltaZ / deltaX);

            if (deltaX < 0f) {
                angle += 180f;
            }
        }

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 90f - angle);
    }

    private void Update() {
        currentDuration += Time.deltaTime;

        // The clamp lets the exact equality check below succeed on the final frame.
        if (currentDuration > RewardCoin.DURATION) currentDuration = RewardCoin.DURATION;

        // Saved before moving, so the rotation uses this frame's step.
        prevPosition = transform.position;

        transform.position = Utils.CalculateQuadraticBezierPoint(startPosition, controlPoint, endPosition, currentDuration / RewardCoin.DURATION);

        SetSpriteRotation();

        if (currentDuration == RewardCoin.DURATION) {
            if (onComplete != null) {
                onComplete();
            }

            gameObject.SetActive(false);
        }
    }
}
