/// <summary>
/// A grid cell's position, a hole flag and eight direction-named hole flags.
/// </summary>
public struct CellData
{
	public CellRC rc;
	public bool isHole;
	public bool hasTopHole;
	public bool hasBottomHole;
	public bool hasLeftHole;
	public bool hasRightHole;
	public bool hasTopLeftHole;
	public bool hasTopRightHole;
	public bool hasBottomLeftHole;
	public bool hasBottomRightHole;
}
