/*
 * Hand booster hitting one column: OnEnter collects the column of the given cell, or of the
 * activator, and succeeds only if it has cells; OnExit hits them, then clears the list.
 */
using System.Linq;

public sealed class BoosterCommandOctopus : BoosterCommandHandAbstract {

	private CellRCList cellList;

	protected override CellRC TransformActivatorCell(CellRC? rc = null) {
		return rc == null ? base.TransformActivatorCell(rc) : (CellRC)rc;
	}

	protected override bool OnEnter() {
		bool result = base.OnEnter();
		if (result) {
			cellList = GetColumnCells(activatorCell.column);
			result = cellList.Count() > 0;
		}
		return result;
	}

	protected override System.Collections.IEnumerator OnExit() {
		grid.HitCells(cellList, booster, null);
		yield return null;
		cellList.Clear();
	}

}
