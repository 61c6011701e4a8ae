/// <summary>
/// Holds the gem amount for observers. Setting 15 after 10 leaves previous at 10, while passing
/// false makes both 15.
/// </summary>
public sealed class PlayerGems : ObservationSubject
{
	private int amount;
	private int previousAmount;

	public PlayerGems()
	{
		amount = 0;
		previousAmount = 0;
	}

	public int GetPreviousAmount()
	{
		return previousAmount;
	}

	public int GetAmount()
	{
		return amount;
	}

	public void SetAmount(int newAmount, bool savePreviousAmount = true)
	{
		previousAmount = savePreviousAmount ? amount : newAmount;
		amount = newAmount;
		Notify();
	}
}
