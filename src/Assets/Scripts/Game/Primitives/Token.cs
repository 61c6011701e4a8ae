/// <summary>
/// A value-type identity: create hands out ids 1, 2, 3 and so on from one static counter shared by
/// all tokens, while id 0, the default value and what invalidate sets, means invalid. Equality,
/// hashing and both operators compare the id alone.
/// </summary>
public struct Token : System.IEquatable<Token> {
    private static int lastId;

    private int id;

    public static Token invalid {
        get { return default(Token); }
    }

    public static Token create() {
        Token token;
        token.id = ++lastId;
        return token;
    }

    /// <summary>
    /// Clears only this copy: Token is a struct, so other copies keep their old id.
    /// </summary>
    public void invalidate() {
        id = 0;
    }

    public bool isValid() {
        return id != 0;
    }

    public override int GetHashCode() {
        return id;
    }

    public override bool Equals(object obj) {
        return obj is Token && Equals((Token)obj);
    }

    public bool Equals(Token token) {
        return id == token.id;
    }

    public static bool operator ==(Token leftToken, Token rightToken) {
        return leftToken.id == rightToken.id;
    }

    public static bool operator !=(Token leftToken, Token rightToken) {
        return leftToken.id != rightToken.id;
    }

    public override string ToString() {
        return string.Format("Token({0})", id);
    }
}
