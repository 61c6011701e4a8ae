/// <summary>
/// Counts how many of one hand booster type the player holds. Each increase or decrease changes the
/// amount by the given value, one by default.
/// </summary>
public class HandBoosterAsset : IPlayerAsset
{
	public HandBoosterAsset(int amount, BoosterType handBoosterType) {
		Amount = amount;
		HandBoosterType = handBoosterType;
	}
	public int Amount { get; protected set; }

	public BoosterType HandBoosterType { get; protected set; }

	public void increase(int value = 1) {
		Amount += value;
	}

	public void decrease(int value = 1) {
		Amount -= value;
	}

	public void setAmount (int value) {
		Amount = value;
	}
}
