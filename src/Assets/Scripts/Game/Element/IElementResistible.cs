/// <summary>
/// An element holding an integer charge, given through initCharge, read through GetCharge.
/// </summary>
public interface IElementResistible
{
    void initCharge(int value);

    int GetCharge();
}
