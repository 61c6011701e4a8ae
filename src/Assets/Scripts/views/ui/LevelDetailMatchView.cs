/// <summary>
/// The level detail shown over the match scene: the level starts when it is closed.
/// </summary>
public sealed class LevelDetailMatchView : LevelDetailView
{
	public override void OnPlay()
	{
		OnCancel();
	}
}
