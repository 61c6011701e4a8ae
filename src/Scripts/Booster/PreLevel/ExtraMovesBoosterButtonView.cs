/// <summary>
/// A booster button view fixed to the PRE_LEVEL_EXTRA_MOVES booster type.
/// </summary>
public sealed class ExtraMovesBoosterButtonView : BoosterButtonView
{
	public ExtraMovesBoosterButtonView() : base(BoosterType.PRE_LEVEL_EXTRA_MOVES)
	{
	}
}
