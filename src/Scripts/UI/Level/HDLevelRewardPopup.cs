/*
 * Popup that lists a level reward's gems and boosters and claims it on OK. SetLevelReward must
 * come before Show, which reads the stored reward. Each optional row is set up only if it is
 * assigned.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public sealed class HDLevelRewardPopup : PopupView
{
    [SerializeField]
    private TextMeshProUGUI description;

    [SerializeField]
    private GameObject gemsReward;

    [SerializeField]
    private TextMeshProUGUI gemsRewardAmount;

    [SerializeField]
    private GameObject boostersReward;

    [SerializeField]
    private TextMeshProUGUI boostersRewardAmount;

    private LevelReward levelReward;

    public void SetLevelReward(LevelReward theLevelReward)
    {
        levelReward = theLevelReward;
    }

    public override void Show(TweenCallback callback = null)
    {
        // A row shows only for a positive amount: gems 0 and boosters 5 hides gems and shows "+5"
        // on boosters; a hidden row keeps its old text.
        if (gemsReward != null)
        {
            gemsReward.SetActive(levelReward.reward.gems > 0);
            if (levelReward.reward.gems > 0 && gemsRewardAmount != null)
            {
                gemsRewardAmount.text = string.Format("+{0}", levelReward.reward.gems);
            }
        }

        if (boostersReward != null)
        {
            boostersReward.SetActive(levelReward.reward.boosters > 0);
            if (levelReward.reward.boosters > 0 && boostersRewardAmount != null)
            {
                boostersRewardAmount.text = string.Format("+{0}", levelReward.reward.boosters);
            }
        }

        base.Show(callback);
    }

    public void OnOK()
    {
        // Without a room root the reward is not claimed, but the popup still hides.
        if (HDRoomRoot.instance != null)
        {
            HDRoomRoot.instance.ClaimLevelReward(levelReward);
        }
        Hide();
    }
}
