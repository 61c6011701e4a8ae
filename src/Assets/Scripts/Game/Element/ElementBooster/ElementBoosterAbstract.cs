/*
 * Base for booster elements: any hit except a match or a self-hit activates the injected booster
 * command, at most once while the element is in no state.
 */
using UnityEngine;
using strange.extensions.injector.api;

public abstract class ElementBoosterAbstract : ElementAbstract, IElementMovable, IBoostable {

#region members
	[Inject(BoosterType.NONE)]
    public BoosterCommand booster { get; set; }

	private readonly BoosterType boosterType;
	public BoosterType BoosterType { get { return boosterType; } }
	#endregion
	public ElementBoosterAbstract(ElementType type, BoosterType boosterType) : base(type)
	{
		this.boosterType = boosterType;
	}

	/// <summary>
	/// Boosters are kept out of board shuffles.
	/// </summary>
	public override bool IsShuffling {
		get { return false; }
	}

	protected override bool onHit(object sender)
	{
		bool ret = false;

		// A null sender also activates, while ElementMatches senders never do.
		if (sender == null || (sender != this && !(sender is ElementMatches)))
		{
			activate();
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Activation is skipped once the element has any state, such as CLEARING.
	/// </summary>
	public void activate(object activator = null, CellRC? rc = null)
	{
		// Check before activating
		if (!InState()) { booster.activate (this, activator as IElement, rc); }
	}
}
