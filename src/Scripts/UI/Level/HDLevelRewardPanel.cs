/*
 * Shows a level reward's target level as "Level N"; SetLevelReward stores the reward and updates
 * the note at once.
 */
using UnityEngine;
using TMPro;

public sealed class HDLevelRewardPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI note;

    private LevelReward levelReward;

    public void SetLevelReward(LevelReward theLevelReward)
    {
        levelReward = theLevelReward;
        note.SetText(string.Format("Level {0}", levelReward.targetLevel));
    }
}
