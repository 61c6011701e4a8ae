/*
 * Shows the move count and flies a pooled reward coin from it to a given point along a curve.
 */
using System;
using TMPro;
using UnityEngine;
using strange.extensions.mediation.impl;

public sealed class PlayerMovesView : View
{
    [SerializeField]
    private TextMeshProUGUI movesText;

    public void onPlayerMovesChanged(PlayerMoves moves)
    {
        movesText.text = ((int)moves).ToString();
    }

    /// <summary>
    /// A coin flies from the moves counter to endPosition, then onComplete is called.
    /// </summary>
    public void StartCoinFlight(Vector3 endPosition, Action onComplete)
    {
        GameObject coin = RewardCoins.instance != null ? RewardCoins.instance.GetPooledObject() : null;
        if (coin != null)
        {
            Vector3 startPosition = movesText.transform.position;
            // Midway between start and end, lifted 2 up: from (0,0,0) to (4,0,0) the control point
            // is (2,2,0).
            Vector3 controlPoint = (startPosition + endPosition) * 0.5f + Vector3.up * 2f;
            coin.GetComponent<RewardCoin>().Init(startPosition, controlPoint, endPosition, () => onComplete());
            coin.SetActive(true);
        }
        else
        {
            // With no pool or no free coin, onComplete runs at once, so the caller's follow-up
            // still happens.
            onComplete();
        }
    }
}
