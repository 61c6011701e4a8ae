/// <summary>
/// Grid cell holder list.
/// </summary>
public class GridCellHolderList : System.Collections.Generic.List<CellHolder>
{

}
