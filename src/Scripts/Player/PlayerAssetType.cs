/// <summary>
/// Kinds of player asset; score is the only one defined.
/// </summary>
public enum PlayerAssetType
{
	SCORE,
}
