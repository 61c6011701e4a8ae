/*
 * The room tutorial's steps, their bubble texts in step order, and the PlayerPrefs key that keeps
 * its current step. SetStep and PassStep convert a Step to its int for the base class. The
 * tutorial counts as complete once the current step is past PLAY_LEVEL.
 */
using UnityEngine;

/// <summary>
/// The first room's tutorial: buy the sofa, pick and accept its variant, then play a level
/// </summary>
public sealed class HDTutorialRoom : HDRoomAndMapTutorial
{
    /// <summary>
    /// Values run from 0 to 4, in the same order as the bubble texts added in the constructor.
    /// </summary>
    public enum Step
    {
        SHOW_PRICE,
        BUY_STUFF,
        SELECT_STUFF_VARIANT,
        ACCEPT_STUFF_VARIANT,
        PLAY_LEVEL
    }

    private const string PLAYER_PREFS_STEP = "TutorialRoomStep";

    public HDTutorialRoom()
    {
        bubbleTexts.Add("Let's decorate this room! Tap the sofa to see its price.");
        bubbleTexts.Add("Buy the sofa with your coins!");
        bubbleTexts.Add("Pick the style you like best.");
        bubbleTexts.Add("Tap the check mark to keep it.");
        bubbleTexts.Add("Beat design levels to earn more coins!");
    }

    public static void Reset()
    {
        // Stores the initial step, so the next read starts the tutorial over.
        PlayerPrefs.SetInt(PLAYER_PREFS_STEP, INITIAL_STEP);
    }

    public void SetStep(Step step)
    {
        SetStep((int)step);
    }

    public void PassStep(Step passedStep)
    {
        PassStep((int)passedStep);
    }

    /// <summary>
    /// With a value it stores that step first. Either way it returns the stored step, or
    /// INITIAL_STEP when none is stored.
    /// </summary>
    protected override int UpdatePlayerPrefsStep(int? value = null)
    {
        if (value != null)
        {
            PlayerPrefs.SetInt(PLAYER_PREFS_STEP, value.Value);
        }

        return PlayerPrefs.GetInt(PLAYER_PREFS_STEP, INITIAL_STEP);
    }

    protected override bool IsComplete()
    {
        // E.g. currentStep 4 (PLAY_LEVEL) is not complete, and 5 is.
        return currentStep > (int)Step.PLAY_LEVEL;
    }
}
