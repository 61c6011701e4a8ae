/*
 * Copies the player's owned count of a hand booster into its matching asset, for types held in the
 * asset map.
 */
using strange.extensions.command.impl;

public sealed class HandBoosterSyncCommand : MatchGameCommand
{
	[Inject]	public		HandBoosterAssets		handBoosterAssets	{	get ; set ;	}


	public void Execute(
			BoosterType					handBoosterType
	) {
		if( handBoosterAssets.ContainsKey(handBoosterType) == true )
		{
			int amount	= 0 ;
			player.HasBoosterAsset( handBoosterType, out amount ) ;
			handBoosterAssets[handBoosterType].setAmount(amount) ;
		}
	}

}
