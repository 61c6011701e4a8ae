/// <summary>
/// Takes one life from the injected player through DecreaseLife.
/// </summary>
public sealed class LevelEscapeCommand {

	[Inject] public			Player		player		{	get ; set ;	}


	public		void	Execute(	) {
		player.DecreaseLife() ;
	}
}
