/*
 * Shows coins, gems and lives; gems and lives change at once, while coins count toward a new value
 * over 0.2 seconds. SetCoinsAmount records a target and start time, and Update moves the shown
 * coins from lastCoinsAmount toward the target each frame. lastCoinsAmount is static, so all
 * instances share where the next count starts.
 */
using UnityEngine;
using TMPro;

public sealed class HDPlayerAssetsView : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI coinsAmountText;

    [SerializeField]
    TextMeshProUGUI gemsAmountText;

    [SerializeField]
    TextMeshProUGUI livesAmountText;

    const float COUNTDOWN_DURATION = 0.2f;

    int coinsAmount;
    int gemsAmount;
    int livesAmount;

    /// <summary>
    /// Null until the first SetCoinsAmount call of any instance, which shows its value at once with
    /// no counting.
    /// </summary>
    static int? lastCoinsAmount;
    int targetCoinsAmount;
    float coinsCountingStarted;

    public void SetCoinsAmount(int value)
    {
        // When a new target arrives mid-count, Update first snaps to the current counted value and
        // it becomes the new start, so the count continues from what is shown.
        if (lastCoinsAmount != null && coinsAmount != targetCoinsAmount)
        {
            Update();
            lastCoinsAmount = coinsAmount;
        }
        coinsCountingStarted = Time.time;
        targetCoinsAmount = value;

        if (lastCoinsAmount == null)
        {
            UpdateCoinsAmount(value);
            lastCoinsAmount = coinsAmount;
        }
    }

    public void SetGemsAmount(int value)
    {
        gemsAmount = value;
        if (gemsAmountText != null)
        {
            gemsAmountText.text = gemsAmount.ToString();
        }
    }

    public void SetLivesAmount(int value)
    {
        livesAmount = value;
        if (livesAmountText != null)
        {
            livesAmountText.text = livesAmount.ToString();
        }
    }

    void UpdateCoinsAmount(int value)
    {
        coinsAmount = value;
        if (coinsAmountText != null)
        {
            coinsAmountText.text = coinsAmount.ToString();
        }
    }

    void Update()
    {
        if (lastCoinsAmount != null && coinsAmount != targetCoinsAmount)
        {
            // Square-root easing front-loads the change: from 100 to 200, after 0.05 seconds
            // progress is 0.25, its root 0.5, so 150 is shown.
            var countdownProgress = (Time.time - coinsCountingStarted) / COUNTDOWN_DURATION;
            int value;
            if (countdownProgress < 1f)
            {
                value = (int)Mathf.Lerp(
                    lastCoinsAmount.Value,
                    targetCoinsAmount,
                    Mathf.Sqrt(countdownProgress)
                );
            }
            else
            {
                // At the end the start is moved to the target; once coinsAmount equals it, Update
                // stops counting.
                value = (int)(lastCoinsAmount = targetCoinsAmount);
            }

            UpdateCoinsAmount(value);
        }
    }
}
