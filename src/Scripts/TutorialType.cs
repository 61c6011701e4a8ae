/// <summary>
/// How a tutorial is shown: not at all, as a highlight, or as a swipe.
/// </summary>
public enum TutorialType
{
	NONE,
	HIGHLIGHT,
	SWIPE
}
