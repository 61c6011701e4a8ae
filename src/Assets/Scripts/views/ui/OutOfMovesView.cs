/*
 * Out-of-moves popup showing a gem price and the goal units still missing; OnGiveUp hides it,
 * passing Hide the opening of the quit-level popup.
 */
using UnityEngine;
using TMPro;

public sealed class OutOfMovesView : PopupView
{
	public TextMeshProUGUI txtPrice;
	public TextMeshProUGUI txtGoalsLeft;

	[Inject]
	public ModelInterface modelInterface { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	public void Show(int gemPrice, LevelObjectiveData objectiveData)
	{
		txtPrice.text = gemPrice.ToString();

		int goalsLeft = 0;
		if (objectiveData.goals != null)
		{
			foreach (GoalData goal in objectiveData.goals)
			{
				// Overshot goals add zero, not a negative: plan 10 with fact 12 adds 0.
				goalsLeft += Mathf.Max(goal.plan - goal.fact, 0);
			}
		}
		txtGoalsLeft.text = goalsLeft.ToString();

		base.Show();
	}

	// buys 5 more moves with gems
	public void OnAddMoves()
	{
		modelInterface.addMoves();
	}

	// gives the level up: the level is failed
	public void OnGiveUp()
	{
		Hide(() => popupCommand.Open(PopupType.QUIT_LEVEL));
	}
}
