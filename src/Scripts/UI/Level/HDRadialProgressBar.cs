/*
 * Draws progress as a partial ring with a star marker, both mapped from 0 to 1 onto the same 20 to
 * 340 degree span.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class HDRadialProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image profile;

    [SerializeField]
    private Image circle;

    [SerializeField]
    private Transform star;

    void Awake()
    {
    }

    public void SetProfile(Sprite value)
    {
        if (profile != null)
        {
            profile.sprite = value;
        }
    }

    public void SetProgress(float value)
    {
        // The fill is the angle over 360: value 0 gives 20/360 (about 0.056), 0.5 gives 0.5, and 1
        // gives 340/360 (about 0.944).
        float angle = GetAngle(value);
        circle.fillAmount = angle / 360.0f;
    }

    public float GetAngle(float value)
    {
        return 20 + 320 * value;
    }

    /// <summary>
    /// A value of 0 or less hides the star by scaling it to zero; otherwise it turns about z by
    /// minus the angle, so 0.5 turns it to -180 degrees.
    /// </summary>
    public void SetStarPosition(float value)
    {
        if (star != null)
        {
            var hasValue =  value > 0f;
            star.localScale = hasValue ? Vector3.one : Vector3.zero;
            if (hasValue)
            {
                star.localRotation = Quaternion.Euler(-GetAngle(value) * Vector3.forward);
            }
        }
    }
}
