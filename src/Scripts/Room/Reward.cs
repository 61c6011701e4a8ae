/*
 * A serializable reward of a gem count and a booster count.
 */
using System;

[Serializable]
public struct Reward
{
	public int gems;
	public int boosters;
}
