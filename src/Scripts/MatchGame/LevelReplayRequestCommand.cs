/*
 * Opens the life shop when the player has no lives. Otherwise it tells the view the replay was
 * dismissed.
 */
using strange.extensions.command.impl;

public sealed class LevelReplayRequestCommand : MatchGameCommand {

    [Inject]	public	PopupCommand		popupCommand		{	get ; set ;	}

	public		override	void	Execute() {
		if(player.Lives == 0) {
			popupCommand.Open( PopupType.LIFE_SHOP ) ;
		}
		else {
			viewInterface.onLevelReplayDismissed() ;
		}
	}
}
