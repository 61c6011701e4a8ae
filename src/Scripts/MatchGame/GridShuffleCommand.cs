/*
 * Shuffles the board. The grid is disabled and the view starts its shuffle, whose completion
 * callback re-enables the grid. Elements flagged IsShuffling are reshuffled up to 100 times, until
 * there is no instant match and at least one candidate swap exists. If no attempt succeeds, or
 * there is nothing to shuffle, the game ends with NO_MORE_AVAILABLE_SHUFFLES.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public sealed class GridShuffleCommand : MatchGameCommand {

	[Inject]	public GameOverCommand	gameOverCommand	{	get ; set ;	}


	public		override	void	Execute() {
		grid.RetainDisabled(		true	) ;
		ElementList	elements = selectElements() ;

		viewInterface.OnGridShufflingBegin(
			elements.Select(e => e.Token),
			OnComplete
		) ;
		
		bool	dead = true ;
		if(elements.Count() > 0) {
			for(int tryCount=100; dead && tryCount>0; tryCount-- ) {
				shuffleElements(	elements	) ;
				dead =
					grid.hasInstantMatches()		||
					!grid.randomCandidateMatches().Success ;
			}
		}


		if(dead) {
			gameOverCommand.Execute(	GameResult.NO_MORE_AVAILABLE_SHUFFLES ) ;
		} else {
			viewInterface.OnGridShufflingComplete(
				elements.Select(e => e.toElementData())
			) ;
		}
	}

	void	OnComplete() {
		grid.RetainDisabled( false ) ;
	}

	void		shuffleElements(		ElementList	elements	)	{
		int count = elements.Count() ;
		// This is a Fisher–Yates shuffle done through grid swaps. Integer Random.Range excludes
		// count, so randomIndex lies in i..count-1.
		for(int i=0; i<count-1; i++) {
			int	randomIndex	= UnityEngine.Random.Range( i, count ) ;
			grid.swapElement(
				elements.ElementAt(i),
				elements.ElementAt(randomIndex)
			) ;
		}
	}

	ElementList	selectElements() {
		ElementList	list = new ElementList() ;
		grid.ForEachTop(
			delegate(IElement element) {
				if(element.IsShuffling) {
					list.Add( element ) ;
				}
				return true ;
			}
		)	;
		return list ;
	}
}
