using UnityEngine;

/// <summary>
/// The map's tutorial; its step is kept between runs
/// </summary>
public sealed class HDTutorialMap : HDRoomAndMapTutorial
{
    private const string PLAYER_PREFS_STEP = "TutorialMapStep";

    public static void Reset()
    {
        PlayerPrefs.SetInt(PLAYER_PREFS_STEP, INITIAL_STEP);
    }

    /// <summary>
    /// Writes the value when one is given, then returns what is stored, so the map's step survives
    /// restarts.
    /// </summary>
    protected override int UpdatePlayerPrefsStep(int? value = null)
    {
        if (value != null)
        {
            PlayerPrefs.SetInt(PLAYER_PREFS_STEP, value.Value);
        }

        return PlayerPrefs.GetInt(PLAYER_PREFS_STEP, INITIAL_STEP);
    }
}
