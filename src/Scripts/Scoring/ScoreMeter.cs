/*
 * Awards score for matches and single elements, valuing each element by its kind. A per-token
 * history makes sure a cleared element is scored at most once. Each award raises the injected
 * score asset and reports the new total and the payout position to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class ScoreMeter
{
	const int SCORE_BASE = 10, SCORE_SPECIAL = 50,
			SCORE_CLAM_PEARL = 15,
			SCORE_HIT_COLOR_FLOWER = 50, SCORE_CLEARING_COLOR_FLOWER = 200,
			SCORE_HIT_CHARGING_FLOWER = 30, SCORE_CLEARING_CHARGING_FLOWER = 150,
			SCORE_CLEARING_TURTLE = 500, SCORE_CLEARING_FRUIT_PLATE = 300, SCORE_CLEARING_STONE_ROCK = 100;
	/// <summary>
	/// Never assigned, so it holds 0, and an award counts only when it is above it.
	/// </summary>
	static int SCORE_ZERO;

	private ScoreHistory scoreHistory;

	public ScoreMeter () {
		this.scoreHistory = new ScoreHistory();
	}
	[Inject(PlayerAssetType.SCORE)]
	public IPlayerAsset playerScore { get; set; }

	[Inject]
	public ViewInterface viewInterface { get; set; }

	/// <summary>
	/// Only clearing awards are logged, so hits never mark an element as scored.
	/// </summary>
	public bool isScored(IElement element) {
		return this.scoreHistory.ContainsKey(element.Token);
	}

	/// <summary>
	/// Adds to any earlier total logged for the same token.
	/// </summary>
	private void logScore(IElement element, int score)	{
		if(score > SCORE_ZERO) {
			int historyScore = 0;
			this.scoreHistory.TryGetValue(element.Token, out historyScore);
			historyScore += score;
			this.scoreHistory[element.Token] = historyScore;
		}
	}

	public void clear () {
		this.scoreHistory.Clear();
	}

	/// <summary>
	/// The goal comes from the first element. The payout cell is that of the element ordered last
	/// by Inactivated. For an odd-sized vertical or horizontal match, that cell's row or column
	/// moves to the truncated average; for example, rows 2, 3 and 4 give 3.
	/// </summary>
	public void score(ElementMatches elementMatches) {
		int score = setScore(elementMatches);
		if(score > SCORE_ZERO && elementMatches != null && elementMatches.Success) {
			GoalDescriptor goalDescriptor = elementMatches[0].GoalDescriptor;
			CellRC rc = elementMatches.OrderBy(e => e.Inactivated).Last().RC;
			if(elementMatches.Count % 2 != 0) {
				if(elementMatches.Shape == MatchShape.VERTICAL) {
					rc.row = (int)elementMatches.Select(e => e.RC.row).Average();
				} else if(elementMatches.Shape == MatchShape.HORIZONTAL) {
					rc.column = (int)elementMatches.Select(e => e.RC.column).Average();
				}
			}
			this.addTotalScore(score, goalDescriptor, rc);
		}
	}

	/// <summary>
	/// With isClearing false, an element is scored even if it was already scored, and the award is
	/// not logged.
	/// </summary>
	public void score(IElement element, bool isClearing = true) {
		int score = setScore(element, isClearing);
		if(score > SCORE_ZERO && element != null) {
			this.addTotalScore(score, element.GoalDescriptor, element.LastHolder.rc, element.Size);
		}
	}

	private bool addTotalScore(int amount, GoalDescriptor goalDescriptor, CellRC position, ElementSize? elementSize = default(ElementSize?)) {
		if(amount > SCORE_ZERO) {
			this.playerScore.increase(amount);
			this.viewInterface.onScoreChanged(this.playerScore.Amount);
			this.viewInterface.onElementPayout(amount, goalDescriptor, position, elementSize);
		}
		return amount > SCORE_ZERO;
	}

	/// <summary>
	/// Sums clearing scores over a successful match, with already-scored elements adding 0; three
	/// fresh simple elements give 30.
	/// </summary>
	private int setScore (ElementMatches elementMatches) {
		int score = SCORE_ZERO;
		if(elementMatches != null && elementMatches.Success) {
			foreach(IElement element in elementMatches) {
				score += setScore(element);
			}
		}
		return score;
	}

	/// <summary>
	/// Boosters and simple elements are worth SCORE_BASE (10) whether hit or cleared; other kinds
	/// use castScore.
	/// </summary>
	private int setScore (IElement element, bool isClearing = true)	{
		int score = SCORE_ZERO;
		if(element != null) {
			if(!isClearing || !isScored(element)) {
				if(element is IBoostable || element is ElementSimpleAbstract) {
					score = SCORE_BASE;
				} else {
					score = castScore(element.Type, isClearing);
				}
				if(isClearing) {
					this.logScore(element, score);
				}
			}
		}
		return score;
	}

	/// <summary>
	/// A hit pays only for the special blockers (50), charging flowers (30) and color flowers (50).
	/// A clear pays, for example, 500 for turtles and snails, 200 for color flowers and 10 for
	/// unlisted types.
	/// </summary>
	private int castScore (ElementType elementType, bool isClearing) {
		int result = SCORE_ZERO;
		switch (elementType) {
			case ElementType.BEE:
				result = !isClearing ? SCORE_ZERO : SCORE_BASE;
				break;
			case ElementType.BLOCKER_COCOS:
			case ElementType.BLOCKER_BUSH:
			case ElementType.BLOCKER_STONE:
			case ElementType.JELLY:
			case ElementType.CHARGING_CRYSTAL:
			case ElementType.BEE_HONEY:
				result = !isClearing ? SCORE_SPECIAL : SCORE_SPECIAL;
				break;
			case ElementType.CLAM_PEARL:
				result = !isClearing ? SCORE_ZERO : SCORE_CLAM_PEARL;
				break;
			case ElementType.BLOCKER_CHARGING_FLOWER:
				result = !isClearing ? SCORE_HIT_CHARGING_FLOWER : SCORE_CLEARING_CHARGING_FLOWER;
				break;
			case ElementType.COLOR_FLOWER:
				result = !isClearing ? SCORE_HIT_COLOR_FLOWER : SCORE_CLEARING_COLOR_FLOWER;
				break;
			case ElementType.SINKER_TURTLE:
			case ElementType.SINKER_SNAIL:
				result = !isClearing ? SCORE_ZERO : SCORE_CLEARING_TURTLE;
				break;
			case ElementType.FRUIT_PLATE:
				result = !isClearing ? SCORE_ZERO : SCORE_CLEARING_FRUIT_PLATE;
				break;
			case ElementType.STONE_ROCK:
				result = !isClearing ? SCORE_ZERO : SCORE_CLEARING_STONE_ROCK;
				break;
			default:
				result = !isClearing ? SCORE_ZERO : SCORE_BASE; 
				break;
		}
		return result;
	}

	private class ScoreHistory : Dictionary<Token, int>
	{}
}
