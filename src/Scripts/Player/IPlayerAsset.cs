/// <summary>
/// A player asset holding an amount that can be increased by a value.
/// </summary>
public interface IPlayerAsset
{
	int Amount { get; }

	void increase(int value);
}
