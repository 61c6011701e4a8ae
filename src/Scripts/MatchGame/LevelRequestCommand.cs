/// <summary>
/// Gate before a level: with exactly zero lives it opens the life shop popup, and any other count
/// goes to the level load command.
/// </summary>
public sealed class LevelRequestCommand {

	[Inject]	public	Player				player				{	get ; set ;	}

	[Inject]	public	PopupCommand		popupCommand		{	get ; set ;	}

	[Inject]	public	LevelLoadCommand	levelLoadCommand	{	get ; set ;	}

	public		void	Execute() {
		if(player.Lives == 0) {
			popupCommand.Open( PopupType.LIFE_SHOP ) ;
		}
		else {
			levelLoadCommand.Execute() ;
		}
	}
}
