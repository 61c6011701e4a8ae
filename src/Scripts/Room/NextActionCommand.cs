/// <summary>
/// What the room does first when a level brings the player back to it
/// </summary>
public sealed class NextActionCommand
{
    [Inject] public Player player { get; set; }
    [Inject] public PopupCoinQuestCongratsCommand popupCoinQuestCongratsCommand { get; set; }

    public void Execute()
    {
        if (player.SuccessfullyBeatLastLevel)
        {
            // Cleared before the level check, so the congratulation opens at most once per won
            // level.
            player.SuccessfullyBeatLastLevel = false;

            if ((int)player.LevelNumber == ViewConstant.COIN_QUEST_SHOW_LEVEL)
            {
                popupCoinQuestCongratsCommand.Open();
            }
        }
    }
}
