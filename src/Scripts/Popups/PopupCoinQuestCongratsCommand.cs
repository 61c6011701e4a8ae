/*
 * Opens the coin quest reward popup and grants the reward: 15 gems, one each of four boosters, and
 * lives topped up to 5. The reward is saved before the optional callback runs and the view is
 * shown.
 */
using System;
using DG.Tweening;
using UnityEngine;

public sealed class PopupCoinQuestCongratsCommand : PopupCommand
{
	[Inject]
	public PlayerLifeTimer playerLifeTimer { get; set; }

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Open(TweenCallback callback = null)
	{
		CoinQuestCongratsView coinQuestCongratsView = Create<CoinQuestCongratsView>(PopupType.COIN_QUEST_CONGRATS);
		coinQuestCongratsView.transform.localPosition = new Vector3(coinQuestCongratsView.transform.localPosition.x, coinQuestCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
		player.Gems += 15;
		player.IncreaseBoosterAsset(BoosterType.HUMMER);
		player.IncreaseBoosterAsset(BoosterType.BRUSH);
		player.IncreaseBoosterAsset(BoosterType.OCTOPUS);
		player.IncreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		// Raises lives to 5 but never lowers them, e.g. 2 becomes 5 and 7 stays 7.
		player.Lives = Math.Max(player.Lives, 5);
		databaseManager.SaveSelfData();
		if (callback != null)
		{
			callback();
		}
		coinQuestCongratsView.Show(null);
		popups.Push(coinQuestCongratsView);
	}
}
