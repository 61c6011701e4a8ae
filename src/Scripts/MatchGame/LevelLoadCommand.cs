/// <summary>
/// Loads the level config for the player's level and test group; only when that load succeeds does
/// it run the popup dismiss command and load the match scene.
/// </summary>
public sealed class LevelLoadCommand {

	[Inject]	public	Player				player				{	get ; set ;	}

	[Inject]	public	PopupDismissCommand	popupDismissCommand	{	get ; set ;	}

	public		void	Execute() {
		if(HDGlobal.LevelConfig.Load( player.LevelNumber, player.GetTestGroup() )) {
			popupDismissCommand.Execute( true ) ;
			MatchGameRoot.LoadScene() ;
		}
	}
}
