/// <summary>
/// Where an objective is placed; the match scene is the only value.
/// </summary>
public enum ObjectivePlaceType
{
	MATCHSCENEPLACE,
}
