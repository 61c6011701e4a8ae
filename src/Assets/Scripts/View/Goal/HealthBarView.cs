/*
 * Shows a percentage bar whose fill slides left by the missing share of BAR_LENGTH and whose label
 * shows the value. SetTargetValue records a start value, a target and a start time. Update then
 * eases currentValue toward the target each frame over ANIMATION_DURATION, and SetValue moves the
 * fill and rewrites the text.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TMPro;

public class HealthBarView : View {
    const float BAR_LENGTH = 164.0f;
    const float ANIMATION_DURATION = 0.5f;

    public GameObject gFill;

    [SerializeField]
    public TextMeshProUGUI text;

    [SerializeField]
    public Texture2D progressBarEmpty;

    [SerializeField]
    public Texture2D progressBarFull;

    float startedTime = 0;

    int currentValue = 100;
    int startedValue = 100;
    int targetValue = 100;

    internal void SetTargetValue(int value)
    {
        startedValue = currentValue;
        targetValue = value;
        startedTime = Time.time;
    }

    internal void SetValue(float newValue)
    {
        currentValue = (int)newValue;
        var gFillTransform = gFill.transform.GetComponent<RectTransform> ();
        // The offset is -(100 - value) / 100 * BAR_LENGTH, so 100 sits at 0 and 75 sits at -41.
        gFillTransform.localPosition = new Vector3((float)-(100 - currentValue) * 1.0f / 100 * BAR_LENGTH, 0);

        setText(string.Format("{0}%", currentValue));
    }

    internal void setText (string value)
    {
        if (text != null) {
            text.text = value;
        }
    }

    private void Update()
    {
        if (targetValue != currentValue)
        {
            // A target of 0 or below, or a time past the duration, snaps straight to the target.
            // The square-root easing moves fastest at the start: going from 100 to 50, at 0.25 s
            // the factor is about 0.707, which gives 64 after truncation.
            if (targetValue > 0 && Time.time - startedTime < ANIMATION_DURATION)
            {
                float newValue = Mathf.Lerp((float)startedValue, (float)targetValue, Mathf.Sqrt((Time.time - startedTime) / ANIMATION_DURATION));
                SetValue(newValue);
            }
            else
            {
                SetValue(targetValue);
            }
        }
    }
}
