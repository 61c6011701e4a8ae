/*
 * Failed-level popup showing level and lives; OnReplay asks the model for a replay directly, while
 * OnQuit and Replay pass rollbackLevel or replayLevel to Hide.
 */
using TMPro;

public sealed class LevelFailedView : PopupView
{
	public TextMeshProUGUI txtLevel;
	public TextMeshProUGUI txtLives;

	[Inject]
	public ModelInterface modelInterface { get; set; }

	public void Show(LevelNumber levelNumber, int lives)
	{
		txtLevel.text = "Level " + (int)levelNumber;
		txtLives.text = lives.ToString();

		base.Show();
	}

	public void OnReplay()
	{
		modelInterface.requestLevelReplay();
	}

	public void OnQuit()
	{
		Hide(modelInterface.rollbackLevel);
	}

	public void Replay()
	{
		Hide(modelInterface.replayLevel);
	}
}
