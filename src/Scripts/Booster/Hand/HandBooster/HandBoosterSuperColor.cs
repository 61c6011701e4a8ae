/*
 * Hand booster of type SUPER_COLOR whose command is injected under that key.
 */
using UnityEngine;

public class HandBoosterSuperColor : HandBoosterAbstract
{
	public HandBoosterSuperColor(): base(BoosterType.SUPER_COLOR) { }

	[Inject(BoosterType.SUPER_COLOR)]
	public override BoosterCommand booster { get; set; }
}
