/*
 * Builds a horizontally scrolling leaderboard for one level. It reads comma-separated bot scores
 * from a text resource and spawns one prefab row per bot, one for the player, and one for each
 * Facebook friend with a positive score on that level. It then sorts the rows by descending score
 * and numbers them. The first Init only shows the board and scrolls to the player. The second Init
 * places the player at the old score and hands off to Animate, which lifts a copy of the player's
 * row, scrolls to the new rank and slides every row into its new slot. The row width 470 must
 * match across SortFriends, Animate and GetScrollPositionForRank.
 */
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

public class FriendScoreSectionView : View {

    public ScrollRect scrollRect;

	public GameObject gContent;

    /// <summary>
    /// Index i supplies the avatar for the i-th bot score, and the last entry doubles as the
    /// player's fallback avatar.
    /// </summary>
    public Sprite[] botSprites;

    /// <summary>
    /// Paired by index with the values in the level's score file: the first score belongs to the
    /// first name, and so on.
    /// </summary>
    private List<string> characterNames = new List<string>(){
        "Rainbow",
        "Charlie",
        "Barry",
        "Kestrel",
        "Gunter",
        "Wise Head",
        "Pizza Boy",
        "Oscar",
        "Tails"
    };

    /// <summary>
    /// Every spawned row; after SortFriends its order matches the rows' sibling order, highest
    /// score first, and each rank is list index plus one.
    /// </summary>
    private List<FriendScoreView> friendScoreViews = new List<FriendScoreView>();

    [Inject]
    public FacebookManager facebookManager { get; set; }

    /// <summary>
    /// Shows the board without animation. A playerScore of zero or less leaves the player off the
    /// board and skips the focus scroll; if the level has no score asset, nothing is added.
    /// </summary>
    public void Init(LevelNumber levelNumber, int playerScore) {
        // Resources path of the form Data/Scores/<level>; Resources.Load returns null when nothing
        // is there, which the check below turns into an empty board.
        string assetPath = Path.Combine("Data/Scores", levelNumber.ToString());
		var data = Open(assetPath);

		if(data != null) {
            // The asset must hold integers separated by commas, e.g. "1200,900,450"; an empty
            // entry, such as one left by a trailing comma, makes int.Parse throw.
            string[] characterScores = data.text.ToString().Split(',');

            for (int i = 0; i < characterScores.Length; i++) {
                int characterScore = int.Parse(characterScores[i]);
                AddFriend(characterNames[i], botSprites[i], characterScore);
            }

            // - add user
            if (playerScore > 0) {
                // A fixed display name is used when no Facebook name is stored.
                string playerName = "Lulu";
                if (FacebookManager.fbname != string.Empty) {
                    playerName = FacebookManager.fbname;
                }

                Sprite avatar = botSprites[botSprites.Length - 1];
                if (facebookManager.profilePicture != null) {
                    avatar = facebookManager.profilePicture;
                }

                AddFriend(playerName, avatar, playerScore, true);
            }

            // - add fb friends
            List<FacebookFriend> fbFriends = facebookManager.GetFacebookFriends();
            for (int i = 0; i < fbFriends.Count; i++) {
                if (fbFriends[i].GetScore(levelNumber) > 0) {
                    AddFriend(fbFriends[i].GetFacebookName(), fbFriends[i].GetProfilePicture(), fbFriends[i].GetScore(levelNumber));
                }
            }

            // Sorting must come after every row is added, since it sets ranks and sibling order
            // from the full list.
            SortFriends();
            if (playerScore > 0) {
                FocusPlayerSelf();
            }
        }
	}

    /// <summary>
    /// Returns the player's target rank from Animate, or int.MaxValue when the level has no score
    /// asset.
    /// </summary>
    public int Init(LevelNumber levelNumber, int oldScore, int newScore) {
        string assetPath = Path.Combine("Data/Scores", levelNumber.ToString());
		var data = Open(assetPath);

		if(data != null) {
            string[] characterScores = data.text.ToString().Split(',');

            for (int i = 0; i < characterScores.Length; i++) {
                int characterScore = int.Parse(characterScores[i]);
                AddFriend(characterNames[i], botSprites[i], characterScore);
            }

            string playerName = "Lulu";
            if (FacebookManager.fbname != string.Empty) {
                playerName = FacebookManager.fbname;
            }

            Sprite avatar = botSprites[botSprites.Length - 1];
            if (facebookManager.profilePicture != null) {
                avatar = facebookManager.profilePicture;
            }

            // Unlike the first Init, the player is always added here, at oldScore, so Animate
            // finds a self row; AddFriend shows a negative oldScore as 0.
            AddFriend(playerName, avatar, oldScore, true);

            // - add fb friends
            List<FacebookFriend> fbFriends = facebookManager.GetFacebookFriends();
            for (int i = 0; i < fbFriends.Count; i++) {
                if (fbFriends[i].GetScore(levelNumber) > 0) {
                    AddFriend(fbFriends[i].GetFacebookName(), fbFriends[i].GetProfilePicture(), fbFriends[i].GetScore(levelNumber));
                }
            }

            SortFriends();
            return Animate(oldScore, newScore);
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Returns null when no TextAsset exists at the path.
    /// </summary>
    private TextAsset Open(string assetPath)
	{
		return Resources.Load<TextAsset>(assetPath);
	}

    private void AddFriend(string name, Sprite avatar, int score, bool isSelf = false) {
        // Each row is a new instance of the prefab at Resources/prefab/level-score-friend,
        // parented under gContent.
        GameObject gFriendScore = GameObject.Instantiate(Resources.Load(Path.Combine("prefab", "level-score-friend")), gContent.transform) as GameObject;

        FriendScoreView friendScoreView = gFriendScore.GetComponent<FriendScoreView>();
        // isSelf must be set before SetName, because SetName reads it to turn on the player's
        // frame and shine.
        friendScoreView.isSelf = isSelf;
        // Negative scores are shown and sorted as 0.
        friendScoreView.SetScore(Mathf.Max(score, 0));
        friendScoreView.SetAvatar(avatar);
        friendScoreView.SetName(name);

        friendScoreViews.Add(friendScoreView);
    }

    /// <summary>
    /// Sizes the content to 470 per row plus 100, e.g. 10 rows give 4800. The bubble sort swaps
    /// only on a strictly lower score, so equal scores keep insertion order: bots, then player,
    /// then friends. Ranks 1..n and sibling indices are then assigned so the layout shows rows in
    /// rank order.
    /// </summary>
    private void SortFriends() {
        RectTransform rectTransform = gContent.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(470 * friendScoreViews.Count + 100, 600);

        if (friendScoreViews.Count > 1) {
            for (int i = 0; i < friendScoreViews.Count - 1; i++) {
                for (int j = 0; j < friendScoreViews.Count - i - 1; j++) {
                    if (friendScoreViews[j].GetScore() < friendScoreViews[j + 1].GetScore()) {
                        FriendScoreView tempObj = friendScoreViews[j];
                        friendScoreViews[j] = friendScoreViews[j + 1];
                        friendScoreViews[j + 1] = tempObj;
                    }
                }
            }
        }

        for (int i = 0; i < friendScoreViews.Count; i++) {
            friendScoreViews[i].SetRank(i + 1);
            friendScoreViews[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Returns the 1-based position of the player's row in the sorted list, or -1 when there is no
    /// self row.
    /// </summary>
    public int GetPlayerSelfRank() {
        for (int i = 0; i < friendScoreViews.Count; i++) {
            if (friendScoreViews[i].isSelf) {
                return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Clamp01 keeps the scroll in range when the player sits near either end.
    /// </summary>
    public void FocusPlayerSelf() {
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(GetScrollPositionForRank(GetPlayerSelfRank()));
    }

    /// <summary>
    /// Target rank is 1 plus the number of rows whose score strictly beats newScore; the player's
    /// own row still holds oldScore, so it counts only if oldScore &gt; newScore. Example: rows
    /// 500, 300, 200 (player), 100 with newScore 350 give beginningRank 3 and targetRank 2.
    /// </summary>
    public int Animate(int oldScore, int newScore) {
        // + get beginning rank
        int beginningRank = GetPlayerSelfRank();

        // + get target rank
        int targetRank = 1;
        for (int i = 0; i < friendScoreViews.Count; i++) {
            if (newScore < friendScoreViews[i].GetScore()) {
                targetRank++;
            }
        }

        // Rank unchanged: the score counts up in place and scrolling stays locked for 2 seconds.
        if (targetRank == beginningRank) {
            scrollRect.enabled = false;

            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(GetScrollPositionForRank(beginningRank));
            // Starts FriendScoreView.AnimateScore by name, with newScore as its argument.
            friendScoreViews[beginningRank - 1].StartCoroutine("AnimateScore", newScore);

            DOTween.Sequence().SetDelay(2f).AppendCallback(() => {
                scrollRect.enabled = true;
            });

        } else {
            scrollRect.enabled = false;

            scrollRect.horizontalNormalizedPosition = GetScrollPositionForRank(beginningRank);

            // A clone of the player's row is reparented to this view so it floats outside the
            // content, while the hidden original keeps its slot.
            FriendScoreView tmpFriendScoreView = Instantiate<GameObject>(friendScoreViews[beginningRank - 1].gameObject, friendScoreViews[beginningRank - 1].transform.parent).GetComponent<FriendScoreView>();
            // Copying the world position before SetParent keeps the clone exactly over the
            // original.
            tmpFriendScoreView.transform.position = friendScoreViews[beginningRank - 1].transform.position;
            tmpFriendScoreView.transform.SetParent(transform);

            friendScoreViews[beginningRank - 1].Hide();

            // After 0.5 s the clone grows to 1.2x and tilts 10 degrees. Its score then counts from
            // oldScore to newScore while the content scrolls to the target rank. Finally the clone
            // settles back and the rows are rearranged.
            DOTween.Sequence().SetDelay(0.5f)
                .Append(tmpFriendScoreView.transform.DOScale(Vector3.one * 1.2f, 0.8f).SetEase(Ease.OutBack))
                .Join(tmpFriendScoreView.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 10), 0.8f).SetEase(Ease.OutBack))
                .AppendCallback(() => {
                    tmpFriendScoreView.SetScore(Mathf.Max(oldScore, 0));
                    tmpFriendScoreView.StartCoroutine("AnimateScore", newScore);
                    // The hidden original takes newScore at once, so its stored score is final
                    // whatever the clone's counter shows.
                    friendScoreViews[beginningRank - 1].SetScore(newScore);

                    DOTween.To(
                        () => scrollRect.horizontalNormalizedPosition,
                        x => scrollRect.horizontalNormalizedPosition = x,
                        GetScrollPositionForRank(targetRank),
                        ViewConstant.SCORE_RANK_ANIMATION_DURATION
                    ).SetEase(Ease.InOutCubic)
                    .onComplete += () => {
                        DOTween.Sequence()
                            .Append(tmpFriendScoreView.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.InBack))
                            .Join(tmpFriendScoreView.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.8f).SetEase(Ease.InBack))
                            .AppendCallback(() => {
                                // With the layout group off, the manual localPosition and
                                // DOLocalMoveX tweens below are not overridden by layout.
                                gContent.GetComponent<HorizontalLayoutGroup>().enabled = false;

                                friendScoreViews[beginningRank - 1].Show();
                                // Moving the original to sibling index targetRank-1 shifts the
                                // rows between the two ranks by one; each row then rereads its
                                // rank from its new index.
                                friendScoreViews[beginningRank - 1].transform.SetSiblingIndex(targetRank - 1);
                                // 285 + 470 * index is a row's x slot, e.g. rank 2 gives 755; the
                                // slide tweens below use the same formula.
                                friendScoreViews[beginningRank - 1].transform.localPosition = new Vector3(285 + 470 * (targetRank - 1), friendScoreViews[beginningRank - 1].transform.localPosition.y);

                                tmpFriendScoreView.SetRank(targetRank);

                                scrollRect.horizontalNormalizedPosition = GetScrollPositionForRank(targetRank);

                                for (int i = 0; i < friendScoreViews.Count; i++) {
                                    friendScoreViews[i].ResetRankAccordingToSiblingIndex();

                                    DOTween.Sequence().Append(friendScoreViews[i].transform.DOLocalMoveX(285 + 470 * friendScoreViews[i].transform.GetSiblingIndex(), 0.5f).SetEase(Ease.OutBack));
                                }

                                DOTween.Sequence().SetDelay(0.5f).AppendCallback(() => {
                                    // Runs once the 0.5 s slide has finished.
                                    Destroy(tmpFriendScoreView.gameObject);
                                    scrollRect.enabled = true;
                                });
                            });
                    };
                });

        }

        // Returned at once, before any tween finishes.
        return targetRank;
    }

    /// <summary>
    /// Maps a rank to a normalized horizontal scroll value that centres that row in a 1500-wide
    /// view. With 10 rows, emptySpace = 4700 + 100 - 1500 = 3300. Rank 1 then gives (0 - 465) /
    /// 3300 ≈ -0.14, and rank 5 gives (1880 - 465) / 3300 ≈ 0.43. Values outside 0..1 occur at the
    /// ends.
    /// </summary>
    private float GetScrollPositionForRank(int rank) {
        int totalRank = friendScoreViews.Count;
        float widthOfFriend = 470;
        float gap = 50;
        float widthOfRect = 1500;

        float emptySpace = widthOfFriend * totalRank + gap * 2 - widthOfRect;
        float positionOfFriend = (rank - 1) * widthOfFriend - (widthOfRect * 0.5f - widthOfFriend * 0.5f - gap);
        return positionOfFriend / emptySpace;
    }

}
