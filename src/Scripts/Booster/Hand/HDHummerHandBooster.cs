/// <summary>
/// Hand booster of type HUMMER, given the HUMMER-keyed command by injection.
/// </summary>
public sealed class HDHummerHandBooster : HandBoosterAbstract
{
	public HDHummerHandBooster(): base(BoosterType.HUMMER) { }

	[Inject(BoosterType.HUMMER)]
	public override BoosterCommand booster { get; set; }
}
