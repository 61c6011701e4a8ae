using UnityEngine;

/// <summary>
/// Grid cell holder.
/// </summary>
public struct CellHolder
{
	public CellRC rc;
	public ElementLayer layer;

	public static CellHolder Undefined {
		get
		{
			return undefined;
		}
	}
	/// <summary>
	/// Undefined pairs CellRC.Undefined with the TOP layer.
	/// </summary>
	private static CellHolder undefined = new CellHolder(CellRC.Undefined, ElementLayer.TOP);

	/// <summary>
	/// Initializes a new instance of the <see cref="CellHolder"/> struct.
	/// </summary>
	/// <param name="row">Row.</param>
	/// <param name="column">Column.</param>
	/// <param name="layer">Layer.</param>
	public CellHolder(int row, int column, ElementLayer layer) :
	    this(new CellRC(row, column), layer)
	{

	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CellHolder"/> struct.
	/// </summary>
	/// <param name="rc">Cell Row and Column.</param>
	/// <param name="layer">Layer.</param>
	public CellHolder(CellRC rc, ElementLayer layer) {
		this.rc = rc;
		this.layer = layer;
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="CellHolder"/> struct.
    /// </summary>
    /// <param name="value">Value.</param>
    public CellHolder(CellHolder value) : this(value.rc, value.layer)
	{
	}

	/// <summary>
	/// Vector3 to GridCellHolder.
	/// </summary>
	/// <param name="vector">Vector.</param>
	public static implicit operator CellHolder(Vector3 vector){
		// Maps x to column, y to row and z to layer, truncating toward zero: (2.7, 3.9, 1) gives
		// row 3, column 2, layer 1.
		return new CellHolder((int)vector.y, (int)vector.x, (ElementLayer)(int)vector.z);
	}
			
	/// <summary>
	/// Gridholder to Vector3.
	/// </summary>
	/// <param name="gridCellHolder">Grid cell holder.</param>
	public static implicit operator Vector3(CellHolder gridCellHolder){
		// The reverse mapping; a round trip is exact only for whole-number components.
		return new Vector3(gridCellHolder.rc.column, gridCellHolder.rc.row, (int)gridCellHolder.layer);
	}

	/// <summary>
	/// Gets the hash code.
	/// </summary>
	/// <returns>Hash code.</returns>
	public override int GetHashCode ()
	{
		// The shift leaves the low two bits for the layer, e.g. rc hash 5 with layer 1 gives (5 <<
		// 2) ^ 1 = 21; layers above 3 overlap rc bits.
		return rc.GetHashCode() << 2 ^ (int)layer;
	}

	/// <summary>
	/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="CellHolder"/>.
	/// </summary>
	/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="CellHolder"/>.</param>
	/// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
	/// <see cref="CellHolder"/>; otherwise, <c>false</c>.</returns>
	public override bool Equals (object obj)
	{
		// Unboxing cast: a null or non-CellHolder argument throws rather than returning false.
		return Equals((CellHolder)obj);
	}

	/// <summary>
	/// Determines whether this instance is valid.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
	public bool IsValid() {
		// Only the row and column are checked; the layer does not affect validity.
		return rc.IsValid ();
	}

	/// <summary>
	/// Equals the specified that.
	/// </summary>
	/// <param name="that">That.</param>
	public bool Equals(CellHolder that){
		// The same cell on different layers is not equal.
		return rc == that.rc && layer == that.layer;
	}

	/// <summary>
	/// Implements the operator ==.
	/// </summary>
	/// <returns>The operator.</returns>
	/// <param name="left">Left.</param>
	/// <param name="right">Right.</param>
	public static bool operator == (CellHolder left, CellHolder right){
		return left.Equals(right);
	}

	/// <summary>
	/// Implements the operator !=.
	/// </summary>
	/// <returns>The operator.</returns>
	/// <param name="left">Left.</param>
	/// <param name="right">Right.</param>
	public static bool operator != (CellHolder left, CellHolder right){
		return !left.Equals(right);
	}

	/// <summary>
	/// Converts to string.
	/// </summary>
	/// <returns>The string.</returns>
	public override string ToString() {
		return string.Format("{0} (row:{1}, column:{2}, layer:{3})",
			GetType().Name, this.rc.row, this.rc.column, layer);
	}
}
