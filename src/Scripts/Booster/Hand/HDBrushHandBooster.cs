/// <summary>
/// Hand booster of type BRUSH, given the BRUSH-keyed command by injection.
/// </summary>
public sealed class HDBrushHandBooster : HandBoosterAbstract
{
	public HDBrushHandBooster(): base(BoosterType.BRUSH) { }

	[Inject(BoosterType.BRUSH)]
	public override BoosterCommand booster { get; set; }
}
