/*
 * Shows the player's level number; on Awake it reads the injected player's LevelNumber, truncated
 * to int.
 */
using TMPro;
using UnityEngine;
using strange.extensions.mediation.impl;

public class HDPlayerPlayLevelView : View
{

    [SerializeField]
    private TextMeshProUGUI levelText;

    [Inject]
    public Player player { get; set; }


    private int currentLevel;

    protected override void Awake()
    {
        // base.Awake runs before player is read; the injected player must be in place by then.
        base.Awake();
        SetLevelText((int)(player.LevelNumber));
    }

    public void SetLevelText(int value)
    {
        currentLevel = value;
        if (levelText != null)
        {
            levelText.text = currentLevel.ToString();
        }
    }

}
