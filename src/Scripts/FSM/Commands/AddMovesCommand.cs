/*
 * Sells five extra moves for gems at a price of 30 that doubles with each earlier purchase.
 * Execute opens the gem shop when the player cannot afford it and otherwise starts a coroutine
 * that dismisses the popup and adds the moves one by one, 0.3 seconds apart. It then charges the
 * gems, logs the purchase and re-enables the grid.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public sealed class AddMovesCommand : MatchGameCommand
{
    [Inject]
    public GridCompleteCommand gridCompleteCommand { get; set; }

    [Inject]
    public PopupCommand popupCommand { get; set; }
    [Inject]
    public PopupDismissCommand popupDismissCommand { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    [Inject]
    public DatabaseManager databaseManager { get; set; }

    public override void Execute()
    {
        if (player.Gems < 30 * (int)Mathf.Pow(2, player.extraMovesCount))
        {
            popupCommand.Open(PopupType.GEM_SHOP, null);
        }
        else
        {
            StartCoroutine(addMoves());
        }
    }

    IEnumerator addMoves()
    {
        popupDismissCommand.Execute(true);
        for (int i = 0; i < 5; ++i)
        {
            yield return new WaitForSeconds(0.3f);
            viewInterface.onPlayerMovesChanged(player.Moves += 1);
        }

        // The price is recomputed before extraMovesCount is incremented, so it equals the amount
        // checked in Execute: 30, 60, then 120 for counts 0, 1 and 2.
        int gemAmount = 30 * (int)Mathf.Pow(2, player.extraMovesCount);

        player.Gems -= gemAmount;
        player.extraMovesCount += 1;
        statsManager.logPurchaseMoves((int)player.LevelNumber, 5, gemAmount, player.extraMovesCount);

        grid.RetainDisabled(false);
    }
}
