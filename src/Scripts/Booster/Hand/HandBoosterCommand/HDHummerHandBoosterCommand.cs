/*
 * Hummer hand booster command that, on exit, hits the activator's cell with the booster.
 */
using System.Collections;
using UnityEngine;

public sealed class HDHummerHandBoosterCommand : BoosterCommandHandAbstract
{
	protected override IEnumerator OnExit ()	{
		grid.HitCell(activator.Holder, booster);
		yield return null;
	}
}
