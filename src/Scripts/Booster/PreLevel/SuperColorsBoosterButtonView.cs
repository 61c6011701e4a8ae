/// <summary>
/// A booster button view fixed to the PRE_LEVEL_SUPER_COLORS booster type.
/// </summary>
public sealed class SuperColorsBoosterButtonView : BoosterButtonView
{
	public SuperColorsBoosterButtonView() : base(BoosterType.PRE_LEVEL_SUPER_COLORS)
	{
	}
}
