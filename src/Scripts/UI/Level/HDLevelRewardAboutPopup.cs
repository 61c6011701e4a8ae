/*
 * Explains a level reward: Show writes the reward's target level into the description and then
 * opens the popup, and OK hides it and then calls the room's level-play handler. SetLevelReward
 * must be called before Show because Show reads the reward's target level.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public sealed class HDLevelRewardAboutPopup : PopupView
{
    [SerializeField]
    private TextMeshProUGUI description;

    private LevelReward levelReward;

    public void SetLevelReward(LevelReward theLevelReward)
    {
        levelReward = theLevelReward;
    }

    public override void Show(TweenCallback callback = null)
    {
        description.SetText(string.Format("Reach level {0} to open a gift box and get rewards!\n" + 
                                          "What are you waiting for? Let's play!", levelReward.targetLevel));
        base.Show(callback);
    }

    public void OnOK()
    {
        // OnLevelPlayClick is read from HDRoomRoot.instance when OK is pressed, so the room root
        // must exist then; it is passed as the hide callback.
        Hide(HDRoomRoot.instance.OnLevelPlayClick);
    }
}
