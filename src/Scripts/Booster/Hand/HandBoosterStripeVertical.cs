/*
 * Colorable hand booster built with type OCTOPUS and the OCTOPUS command.
 */
using UnityEngine;

public class HandBoosterStripeVertical : HandBoosterColorableAbstract
{
	public HandBoosterStripeVertical(): base(BoosterType.OCTOPUS) { }

	[Inject(BoosterType.OCTOPUS)]
	public override BoosterCommand booster { get; set; }
}
