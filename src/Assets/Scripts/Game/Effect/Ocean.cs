/*
 * Scrolls a RawImage's texture sideways every frame, and holds a coroutine that shrinks the
 * object's scale and then restores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ocean : MonoBehaviour
{
    public RawImage rawImage;
    public float speed = 0.005f;

    public float extraSpeed = 0f;

    float switchingStartedTime;

    IEnumerator SwitchMap(bool toLeft)
    {
        switchingStartedTime = Time.time;
        while (true)
        {

            float delta = Time.time - switchingStartedTime;
            // The sine goes from 0 at delta 0 to 1 at delta 1 and back to 0 at delta 2, so the
            // scale dips to 0.5 after one second and returns toward 1.
            float sine = Mathf.Sin(delta * Mathf.PI * 0.5f);

            transform.localScale = Vector3.one * (1 - sine * 0.5f);

            if (delta > 2f)
            {
                // The loop exits just past two seconds, so the scale is snapped to exactly 1 to
                // clear any leftover from the last sine step.
                transform.localScale = Vector3.one;
                break;
            }

            yield return null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only x moves, by (speed + extraSpeed) per second, which is 0.005 with the default
        // values.
        rawImage.uvRect = new Rect(rawImage.uvRect.x + Time.deltaTime * (speed + extraSpeed), rawImage.uvRect.y, rawImage.uvRect.width, rawImage.uvRect.height);
    }
}
