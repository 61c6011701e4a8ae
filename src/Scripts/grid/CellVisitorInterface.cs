/// <summary>
/// A visitor that is called with a grid cell.
/// </summary>
public interface CellVisitorInterface
{
	void VisitCell(Grid.Cell cell);
}
