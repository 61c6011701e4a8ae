/// <summary>
/// Broadcasts booster count changes one at a time: SetAmount stores the changed type and its new
/// amount, then notifies, so observers must check GetBoosterType.
/// </summary>
public sealed class PlayerBoosterAsset : ObservationSubject
{
	private BoosterType boosterType;
	private int amount;

	public PlayerBoosterAsset()
	{
		boosterType = BoosterType.NONE;
		amount = 0;
	}

	public BoosterType GetBoosterType()
	{
		return boosterType;
	}

	public int GetAmount()
	{
		return amount;
	}

	public void SetAmount(int newAmount, BoosterType theChangedBooster)
	{
		boosterType = theChangedBooster;
		amount = newAmount;
		Notify();
	}
}
