/*
 * An equality comparer that defers to Token's own Equals and GetHashCode.
 */
using System.Collections.Generic;

public struct TokenComparer : IEqualityComparer<Token> {
	public bool Equals (Token x, Token y)
	{
		return x.Equals(y);
	}

	public int GetHashCode (Token token)
	{
		return token.GetHashCode();
	}
}
