/// <summary>
/// Holds the life count and notifies observers on every SetCount.
/// </summary>
public sealed class PlayerLife : ObservationSubject
{
	private int lifeCount;

	public int GetCount()
	{
		return lifeCount;
	}

	public void SetCount(int newLifeCount)
	{
		lifeCount = newLifeCount;
		Notify();
	}
}
