/// <summary>
/// A booster button view fixed to the PRE_LEVEL_STRIPE_BOMBS booster type.
/// </summary>
public sealed class StripeBombsBoosterButtonView : BoosterButtonView
{
	public StripeBombsBoosterButtonView() : base(BoosterType.PRE_LEVEL_STRIPE_BOMBS)
	{
	}
}
