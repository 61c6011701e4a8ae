/*
 * Flies a star from a fixed origin to a target point over one second, behind a fading shroud, and
 * reports start and end through optional callbacks. IsPlaying lets callers check whether the last
 * flight is still running.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class HDProgressStarFlight : MonoBehaviour
{
    private const float TOTAL_DURATION = 1f;

    [SerializeField]
    private Transform originPoint;

    [SerializeField]
    private GameObject star;

    private Sequence tween;

    /// <summary>
    /// A new call replaces the stored tween without stopping the previous one.
    /// </summary>
    public void Play(Vector3 endPosition, Action onStart, Action onComplete)
    {
        tween= DOTween.Sequence().Append(
            star.transform.DOMove(endPosition, TOTAL_DURATION)).OnStart(
            delegate {

                // At start the shroud fades in, the star jumps to the origin and is shown, then
                // onStart runs.
                HDShroudView.FadeIn();

                star.transform.position = originPoint.position;
                star.SetActive(true);

                if (onStart != null)
                {
                    onStart();
                }
            }
            ).
            OnComplete(delegate
            {
                // The star is hidden and onComplete runs before the shroud fades out.
                star.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }

                HDShroudView.FadeOut();

            }
        );
    }

    /// <summary>
    /// True while the tween plays, and also while it is initialized but not complete, such as when
    /// paused; false before any Play call.
    /// </summary>
    public bool IsPlaying()
    {
        return tween != null &&
            (tween.IsPlaying() ||
            (tween.IsInitialized() && !tween.IsComplete())
            );
    }
}
