/*
 * Fills the level detail popup from the player and the loaded level config, locks its booster
 * buttons when boosters are off or the level is below the unlock level, then opens it; OnPlay runs
 * the level request command.
 */
using UnityEngine;
using TMPro;

public class LevelDetailView : PopupView
{
	public TextMeshProUGUI txtLevel;
	public TextMeshProUGUI txtMoves;
	public FriendScoreSectionView friendScoreSectionView;

	[Inject]
	public LevelRequestCommand levelRequestCommand { get; set; }

	public void Show(Player player, bool withBoosters)
	{
		txtLevel.text = "Level " + (int)player.LevelNumber;
		txtMoves.text = HDGlobal.LevelConfig.Data.moves.ToString();
		friendScoreSectionView.Init(player.LevelNumber, player.GetScore(player.LevelNumber));

		// the pre-level boosters open at their unlock level
		if (!withBoosters || (int)player.LevelNumber < ViewConstant.PRE_LEVEL_BOOSTER_UNLOCK_LEVEL)
		{
			foreach (BoosterButtonView boosterButtonView in GetComponentsInChildren<BoosterButtonView>())
			{
				boosterButtonView.Lock();
			}
		}

		base.Show();
	}

	public virtual void OnPlay()
	{
		levelRequestCommand.Execute();
	}
}
