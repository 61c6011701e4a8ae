/*
 * Level-completed popup. On Start it fades the shroud in and then scales the header up. Show
 * allows dismissal and starts a coroutine that turns each remaining move into a coin flight worth
 * 5 on the reward counter. Next shows the loading view and closes the popup with RollbackLevel as
 * its callback. remainingMoves must be set before the coroutine's opening wait ends.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public sealed class LevelCompletedView : PopupView
{
    [SerializeField]
    private TextMeshProUGUI levelText;

    [SerializeField]
    private TextMeshProUGUI rewardAmount;

    [SerializeField]
    private GameObject coinsReward;

    private LevelNumber levelNumber;

    public FriendScoreSectionView friendScoreSectionView;

    public GameObject gNextButton;
    public GameObject gShareButton;

    private bool canBeDismissed;

    FriendScoreView[] friendScoreViews;

    [Inject]
    public ModelInterface modelInterface { get; set; }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    [Inject]
    public LoadingViewSubject loadingViewSubject { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    [Inject]
    public FacebookManager facebookManager { get; set; }

    public GameObject gHeader;

    int levelReward;

    int remainingMoves;

    public AudioSFX audioAddCoins;

    protected override void Start()
    {
        base.Start();
        HDShroudView.FadeIn(delegate
        {
            // The header grows to full scale with an OutBack ease, 0.1 s after the shroud has
            // faded in.
            DOTween.Sequence().SetDelay(.1f).Append(gHeader.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        });
    }

    public override void Show(TweenCallback callback = null)
    {
        canBeDismissed = true;

        base.Show(callback);

        StartCoroutine(AnimateRewardForRemainingMoves());
    }

    public void OnNext()
    {
        // Ignored until Show has run.
        if (!canBeDismissed) return;
        loadingViewSubject.SetState (LoadingViewSubject.State.SHOW);
        base.OnCancel (RollbackLevel);
    }

    public void OnQuit()
    {
    }

    public void RollbackLevel()
    {
        modelInterface.rollbackLevel();
    }

    public void SetLevel(int value)
    {
        // The int is cast straight to the LevelNumber enum, and level 1 also logs the
        // finish-level-1 conversion.
        levelNumber = (LevelNumber)value;
        levelText.text = "Level " + levelNumber;

        if (levelNumber == LevelNumber.LEVEL1)
        {
            statsManager.logConversion(StatsManager.StatsConversions.FINISH_LEVEL_1);
        }
    }

    public void SetLevelReward(int value)
    {
        levelReward = value;
        rewardAmount.text = levelReward.ToString();
    }

    void IncreaseLevelReward(int value)
    {
        // Adds to the displayed total, so a reward of 100 plus 5 shows 105.
        SetLevelReward(levelReward + value);
    }

    public void SetRemainingMoves(int value)
    {
        remainingMoves = value;
    }

    System.Collections.IEnumerator AnimateRewardForRemainingMoves()
    {
        yield return new WaitForSeconds(OPENING_DURATION * 1.5f);

        audioAddCoins.PlaySound();
        // The gap between coins shrinks as the move count grows: 4 moves give 0.25 s and 16 give
        // 0.125 s. With 0 moves the loop below never runs, though the sound still plays.
        float nextCoinDelay = 0.5f / Mathf.Sqrt(remainingMoves);

        while (remainingMoves > 0)
        {
            // The reward grows when each flight's callback fires, not when the flight starts, so 4
            // moves add 20 over time.
            viewInterface.StartCoinFlight(coinsReward.transform.position, () => IncreaseLevelReward(5));
            // Pre-decrement, so the shown move count drops by one per coin and ends at 0.
            viewInterface.onPlayerMovesChanged((PlayerMoves)(--remainingMoves));

            yield return new WaitForSeconds(nextCoinDelay);
        }

        yield return null;
    }
}
