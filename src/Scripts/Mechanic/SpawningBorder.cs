/// <summary>
/// The grid edge, top or bottom, that a spawnable mechanic is checked against.
/// </summary>
public enum SpawningBorder
{
	TOP,
	BOTTOM,
}
