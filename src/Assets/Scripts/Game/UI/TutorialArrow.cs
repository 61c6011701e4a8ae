/*
 * Bobs the object up and down by 0.4 units around the position set through SetOriginalPos, one
 * full cycle every pi seconds.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
    Vector3 originalPos;
    float startedTime;
    float delta = 0.4f;

    public void SetOriginalPos(Vector3 pos) {
        originalPos = pos;
    }

    void Update () {
        transform.position = originalPos + new Vector3(0, delta * Mathf.Sin((Time.time - startedTime) * 2));
    }
}
