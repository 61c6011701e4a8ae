/// <summary>
/// Base for hand boosters that keeps the type fixed at construction and forwards activation to the
/// injected command, passing itself.
/// </summary>
public abstract class HandBoosterAbstract : IHandBooster, IBoostable
{
	private readonly BoosterType boosterType;

	public HandBoosterAbstract (BoosterType boosterType) {
		this.boosterType = boosterType;
	}

	public virtual BoosterCommand booster { get; set; }

	public BoosterType BoosterType { get { return boosterType; } }

	public void activate(object activator = null, CellRC? rc = default(CellRC?))	{
		// An activator that is not an IElement reaches the command as null.
		booster.activate(this, activator as IElement, rc);
	}
}
