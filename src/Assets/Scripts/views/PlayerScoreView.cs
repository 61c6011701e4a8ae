/*
 * Polls the injected score each frame and rewrites the text only when the amount differs;
 * shownScore starts null, so the first frame always writes.
 */
using TMPro;
using UnityEngine;
using strange.extensions.mediation.impl;

public sealed class PlayerScoreView : View
{
    [SerializeField]
    private TextMeshProUGUI scoreText;

    [Inject(PlayerAssetType.SCORE)]
    public IPlayerAsset playerScore { get; set; }

    private int? shownScore;

    void Update()
    {
        if (playerScore != null && shownScore != playerScore.Amount)
        {
            shownScore = playerScore.Amount;
            scoreText.text = shownScore.ToString();
        }
    }
}
