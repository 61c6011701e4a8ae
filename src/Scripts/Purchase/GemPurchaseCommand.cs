/// <summary>
/// Grants a bought gem pack: adds its gems and any bundled boosters, saves, runs the popup dismiss
/// command and opens the gem congrats popup for the pack.
/// </summary>
public sealed class GemPurchaseCommand
{
	[Inject]
	public Player player { get; set; }

	[Inject]
	public PopupDismissCommand popupDismissCommand { get; set; }

	[Inject]
	public PopupGemPurchaseCongratsCommand popupGemPurchaseCongratsCommand { get; set; }

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(GemItemData gemItemData)
	{
		player.Gems += gemItemData.amount;
		// With no booster array only the gems are granted.
		if (gemItemData.boosters != null)
		{
			foreach (BoosterItemData booster in gemItemData.boosters)
			{
				player.IncreaseBoosterAsset(booster.boosterType, booster.boosterAmount);
			}
		}
		databaseManager.SaveSelfData();

		popupDismissCommand.Execute(false);
		popupGemPurchaseCongratsCommand.Open(gemItemData);
	}
}
