/*
 * Room-complete popup. Awake copies the client avatar and the room reward from the HDRoomRoot
 * singleton, and shows the gems and boosters sections only for positive amounts. OK claims the
 * reward and hides the popup with HDMapRoot.LoadScene as its completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public sealed class HDRoomCompletePopupView : PopupView {
    [SerializeField]
    private Image clientAvatar;

    [SerializeField]
    private GameObject gemsReward;

    [SerializeField]
    private TextMeshProUGUI gemsRewardAmount;

    [SerializeField]
    private GameObject boostersReward;

    [SerializeField]
    private TextMeshProUGUI boostersRewardAmount;

    private Reward reward;


    [Inject]
    public Player player { get; set; }


    public void OnOK()
    {
        // With no room root, no reward is claimed, but the popup still hides and loads the map.
        if (HDRoomRoot.instance != null) {
            HDRoomRoot.instance.ClaimRoomReward();
        }

        this.Hide(HDMapRoot.LoadScene);
    }

    // ------- START: VIEW LIFECYCLE -------- //

    protected override void Awake()
    {
        base.Awake();

        // With no room root, reward stays unset and every widget keeps its prefab state.
        if (HDRoomRoot.instance != null) {
            if (clientAvatar != null) {
                clientAvatar.sprite = HDRoomRoot.instance.GetClientAvatar();
            }

            reward = HDRoomRoot.instance.GetRoomReward();

            if (gemsReward != null)
            {
                // For example, gems 0 and boosters 3 hide the gems section and show "+3" for
                // boosters.
                gemsReward.SetActive(reward.gems > 0);

                if (reward.gems > 0 && gemsRewardAmount != null)
                {
                    gemsRewardAmount.text = string.Format("+{0}", reward.gems);
                }
            }

            if (boostersReward != null)
            {
                boostersReward.SetActive(reward.boosters > 0);

                if (reward.boosters > 0 && boostersRewardAmount != null)
                {
                    boostersRewardAmount.text = string.Format("+{0}", reward.boosters);
                }
            }
        }
    }
}
