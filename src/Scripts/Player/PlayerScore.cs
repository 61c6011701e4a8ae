/*
 * Player score asset starting at zero or a given value; increase adds to it, decrease leaves it
 * unchanged.
 */
using UnityEngine;

public class PlayerScore : IPlayerAsset
{
	public PlayerScore () {
		Amount = 0;
	}

	public PlayerScore (int initialValue) {
		Amount = initialValue;
	}

	public int Amount { get; protected set; }

	public void increase(int value) {
		Amount += value;
	}

	public void decrease(int value) { /* Not realized */ }
}
