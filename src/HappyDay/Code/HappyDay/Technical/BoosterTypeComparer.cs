/*
 * Compares BoosterType values by equality, hashing each as its integer value.
 */
using System.Collections.Generic;

public struct BoosterTypeComparer : IEqualityComparer<BoosterType> {
	public bool Equals (BoosterType x, BoosterType y)
	{
		return x == y;
	}
	
	public int GetHashCode (BoosterType obj)
	{
		return (int)obj;
	}
}
