/// <summary>
/// Adds the booster type to the player's pre-level booster list when enable is true; otherwise it
/// removes the type.
/// </summary>
public sealed class PreLevelBoosterEnableCommand
{
	[Inject]
	public Player player { get; set; }

	public void Execute(BoosterType boosterType, bool enable)
	{
		if (enable)
		{
			player.AddToPreLevelBoosterList(boosterType);
		}
		else
		{
			player.RemoveFromPreLevelBoosterList(boosterType);
		}
	}
}
