/// <summary>
/// Buys lives for a gem price. Too few gems opens the gem shop. Otherwise gems are deducted, lives
/// added, the purchase logged and saved, and the life congrats popup opened after the dismiss
/// command.
/// </summary>
public sealed class LifePurchaseCommand
{
	[Inject]
	public Player player { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public PopupDismissCommand popupDismissCommand { get; set; }

	[Inject]
	public PopupLifePurchaseCongratsCommand popupLifePurchaseCongratsCommand { get; set; }

	[Inject]
	public StatsManager statsManager { get; set; }

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(int lifeAmount, int gemAmount)
	{
		// Holding exactly the price is enough to buy.
		if (player.Gems < gemAmount)
		{
			popupCommand.Open(PopupType.GEM_SHOP, null);
		}
		else
		{
			player.Gems -= gemAmount;
			player.AddLife(lifeAmount, 0);
			statsManager.logPurchaseLife((int)player.LevelNumber, lifeAmount, gemAmount);
			databaseManager.SaveSelfData();

			popupDismissCommand.Execute(false);
			popupLifePurchaseCongratsCommand.Open(lifeAmount);
		}
	}
}
