/*
 * Grid coordinate of row and column with value equality, neighbor helpers and Vector2 conversions.
 * Rows grow downward: up subtracts one from row. Vector2 maps x to column and y to row. CellRCList
 * is a plain list of these.
 */
using UnityEngine;

public struct CellRC {
    public int row, column;

    public CellRC(int row, int column) {
        this.row = row;
        this.column = column;
    }

    /// <summary>
    /// Float arguments are truncated by the int cast, so 2.7 becomes 2.
    /// </summary>
    public CellRC(float row, float column)
        : this((int)row, (int)column) {
    }

    public CellRC(CellRC rc)
        : this(rc.row, rc.column) {
    }

    public bool IsValid() {
        // A cell is valid when both coordinates are non-negative; Undefined, (-1,-1), fails.
        return (row >= 0 && column >= 0);
    }

    private static CellRC undefined = new CellRC(-1, -1);

    public static CellRC Undefined {
        get { return undefined; }
    }

    public override int GetHashCode() {
        // Row 1, column 3 hashes to 4^3, which is 7; row 0, column 7 also gives 7, and Equals
        // separates the two.
        return ((row << 2) ^ column);
    }

    public override bool Equals(object obj) {
        return Equals((CellRC)obj);
    }

    public bool Equals(CellRC rc) {
        return column == rc.column && row == rc.row;
    }

    public static bool operator ==(CellRC leftRC, CellRC rightRC) {
        return leftRC.column == rightRC.column && leftRC.row == rightRC.row;
    }

    public static bool operator !=(CellRC leftRC, CellRC rightRC) {
        return leftRC.column != rightRC.column || leftRC.row != rightRC.row;
    }

    public static implicit operator CellRC(Vector2 vector2) {
        // The float components are truncated, the same way as in the float constructor.
        return new CellRC((int)vector2.y, (int)vector2.x);
    }

    public static implicit operator Vector2(CellRC rc) {
        return new Vector2(rc.column, rc.row);
    }

    public override string ToString() {
        return string.Format("(row:{0} col:{1})", row, column);
    }

    public CellRC up {
        get { return new CellRC(row - 1, column); }
    }

    public CellRC down {
        get { return new CellRC(row + 1, column); }
    }

    public CellRC left {
        get { return new CellRC(row, column - 1); }
    }

    public CellRC right {
        get { return new CellRC(row, column + 1); }
    }
}

public class CellRCList : System.Collections.Generic.List<CellRC> {
    public CellRCList(System.Collections.Generic.IEnumerable<CellRC> collection)
        : base(collection) {
    }

    public CellRCList() : base() {
    }

    public CellRCList(int capacity) : base(capacity) {
    }
}
