/*
 * Equality comparer delegating CellHolder equality and hashing to the struct's own methods.
 */
using System;
using System.Collections.Generic;

public struct CellHolderComparer : IEqualityComparer<CellHolder> {
	public bool Equals (CellHolder x, CellHolder y)
	{
		return x.Equals(y);
	}

	public int GetHashCode (CellHolder cellHolder)
	{
		return cellHolder.GetHashCode();
	}
}
