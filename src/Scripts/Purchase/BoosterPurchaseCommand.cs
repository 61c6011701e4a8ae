/// <summary>
/// Buys boosters with gems. With too few gems it opens the gem shop. Otherwise it deducts the
/// price, grants the boosters, logs the purchase, saves, runs the popup dismiss command and opens
/// the booster congrats popup.
/// </summary>
public sealed class BoosterPurchaseCommand
{
	[Inject]
	public Player player { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public PopupDismissCommand popupDismissCommand { get; set; }

	[Inject]
	public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }

	[Inject]
	public StatsManager statsManager { get; set; }

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(BoosterItemData boosterItemData)
	{
		// Holding exactly the price is enough, e.g. 10 gems buys a 10-gem item and leaves 0.
		if (player.Gems < boosterItemData.gemAmount)
		{
			popupCommand.Open(PopupType.GEM_SHOP, null);
		}
		else
		{
			player.Gems -= boosterItemData.gemAmount;
			player.IncreaseBoosterAsset(boosterItemData.boosterType, boosterItemData.boosterAmount);
			statsManager.logPurchaseBoosters((int)player.LevelNumber, boosterItemData.boosterType, boosterItemData.boosterAmount, boosterItemData.gemAmount);
			databaseManager.SaveSelfData();

			popupDismissCommand.Execute(false);
			popupBoosterPurchaseCongratsCommand.Open(boosterItemData.boosterType, boosterItemData.boosterAmount);
		}
	}
}
