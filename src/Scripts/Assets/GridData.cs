/*
 * Holds a grid's row and column counts and its cell and element data lists; the constructor copies
 * any given sequences into new lists, else leaves them empty. IsTheTopMostCell reports whether no
 * listed cell lies above a position.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridData
{
	public int rowCount;
	public int columnCount;
	public List<CellData> cells;
	public List<ElementData> elements;

	public GridData(int rowCount = 0, int columnCount = 0, IEnumerable<ElementData> elements = null, IEnumerable<CellData> cells = null)
	{
		this.rowCount = rowCount;
		this.columnCount = columnCount;
		this.elements = elements != null ? new List<ElementData>(elements) : new List<ElementData>();
		this.cells = cells != null ? new List<CellData>(cells) : new List<CellData>();
	}

	/// <summary>
	/// Subtracts Vector2.up from rc while its row is above zero and scans every listed cell for
	/// each step. It returns false at the first match. A row of 0 skips the loop and returns true.
	/// </summary>
	public bool IsTheTopMostCell(CellRC rc) {
		CellRC heightCheckRC = rc;
		bool hasCellAbove = false;

		while(heightCheckRC.row > 0) {
			heightCheckRC = (CellRC)(heightCheckRC - Vector2.up);
			bool found = false;
			for(int i = 0; i < this.cells.Count; i++) {
				if(this.cells[i].rc == heightCheckRC) {
					found = true;
					break;
				}
			}
			if(found) {
				hasCellAbove = true;
				break;
			}
		}
		if(!hasCellAbove) {
			return true;
		}
		return false;
	}
}
