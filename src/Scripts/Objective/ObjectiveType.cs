/// <summary>
/// Kinds of level objective; basket is the only one defined.
/// </summary>
public enum ObjectiveType
{
	BASKET,
}
