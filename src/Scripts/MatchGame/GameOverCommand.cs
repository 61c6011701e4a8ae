/*
 * Ends a match for a given GameResult: Execute starts a coroutine that disables the grid, waits
 * one frame, then branches on the result. A win turns unused moves into coins, logs stats, keeps
 * the level's best score and stars, shows the level-completed popup, moves the last played level
 * on by one and saves to the database. OUT_OF_MOVES and NO_MORE_AVAILABLE_SHUFFLES log the level
 * state with the current moves and open their own popup. Any other result does nothing. Stars come
 * from comparing the score with the level config's three thresholds.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api ;

public sealed class GameOverCommand : MatchGameCommand {

	[Inject]	public PopupCommand		popupCommand		{	get ; set ;	}

	[Inject(
		PlayerAssetType.SCORE)]	public IPlayerAsset	playerScore			{	get ; set ;	}

	[Inject]	public StatsManager		statsManager		{	get ; set ;	}

	[Inject]	public DatabaseManager	databaseManager		{	get ; set ;	}


						public void Execute(				GameResult result	)	{
		StartCoroutine(	routine(							result				)) ;
	}

	IEnumerator				routine(							GameResult result	) {
		grid.RetainDisabled(									true				) ;
		yield return												null				;

		switch(							result				) {
			case GameResult.WIN				:
				// Unused moves are copied before Moves is zeroed, because the coin reward, stats
				// and popup below read RemainingMoves.
				player.RemainingMoves	= player.Moves ;
				player.Moves			= (PlayerMoves)0 ;
				yield return viewInterface.NotifyPlayerOnWinning() ;

				statsManager.logWinLevel( (int)player.LevelNumber ) ;
				statsManager.logLevelScores( (int)player.LevelNumber, getStarCount(), playerScore.Amount ) ;
				statsManager.logLevelDataLeft( 1, (int)player.LevelNumber, (int)player.RemainingMoves, 1, 2, 3, 4 ) ;

				player.LastPlayedScore	= playerScore.Amount ;
				player.LastPlayedStars	= getStarCount() ;
				// Coins earned are the level reward plus 5 per unused move. For example, a reward
				// of 100 with 3 moves left adds 115.
				player.Coins			+= HDGlobal.LevelConfig.Data.reward + 5 * (int)player.RemainingMoves ;
				player.SuccessfullyBeatLastLevel = true ;

				int levelScore = player.GetScore( player.LevelNumber ) ;
				// The stored best score and stars are only ever raised, so a worse replay keeps
				// the earlier records.
				if(player.LastPlayedScore > levelScore) {
					player.SetScore( player.LevelNumber, player.LastPlayedScore ) ;
				}

				int levelStars = player.GetStars( player.LevelNumber ) ;
				if(player.LastPlayedStars > levelStars) {
					player.SetStars( player.LevelNumber, player.LastPlayedStars ) ;
				}

				LevelCompletedView popup = popupCommand.Create<LevelCompletedView>( PopupType.LEVEL_COMPLETED ) ;
				if(popup != null) {
					popup.SetLevel( (int)player.LevelNumber ) ;
					popup.SetLevelReward( HDGlobal.LevelConfig.Data.reward ) ;
					popup.SetRemainingMoves( (int)player.RemainingMoves ) ;
					popup.Show( null ) ;
				}

				player.SetLastPlayedLevelNumber( (LevelNumber)((int)player.LevelNumber + 1) ) ;
				databaseManager.SaveLevelScore( (int)player.LevelNumber, playerScore.Amount, getStarCount() ) ;
				databaseManager.SaveSelfData() ;
				break			;
			case GameResult.OUT_OF_MOVES	:
				statsManager.logLevelDataLeft( 0, (int)player.LevelNumber, (int)player.Moves, 1, 2, 3, 4 ) ;
				popupCommand.Open( PopupType.OUT_OF_MOVES ) ;
				break			;
			case GameResult.NO_MORE_AVAILABLE_SHUFFLES :
				statsManager.logLevelDataLeft( 0, (int)player.LevelNumber, (int)player.Moves, 1, 2, 3, 4 ) ;
				popupCommand.Open( PopupType.NO_MORE_AVAILABLE_SHUFFLES ) ;
				break	;
			default							:									break			;
		}
	}

	/// <summary>
	/// Thresholds are checked from the highest down, so the first one met decides the result. With
	/// starScores 1000, 2000 and 3000, a score of 2500 gives 2 stars and 900 gives 0.
	/// </summary>
	int						getStarCount() {
		int stars = 0 ;
		if(playerScore.Amount >= HDGlobal.LevelConfig.Data.starScores[2]) {
			stars = 3 ;
		} else if(playerScore.Amount >= HDGlobal.LevelConfig.Data.starScores[1]) {
			stars = 2 ;
		} else if(playerScore.Amount >= HDGlobal.LevelConfig.Data.starScores[0]) {
			stars = 1 ;
		}
		return stars ;
	}
}
