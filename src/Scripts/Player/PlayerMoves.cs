/*
 * Wraps an int move count and converts implicitly to and from int.
 */
using UnityEngine;

public struct PlayerMoves
{
	public PlayerMoves(int value) {
		this.value = value;
	}
	public int value;
	static public implicit operator int (PlayerMoves playerMoves) { return playerMoves.value; }
	static public implicit operator PlayerMoves (int value) { return new PlayerMoves (value); }
}
