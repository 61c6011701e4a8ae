/*
 * One leaderboard row. It keeps its score as a float and mirrors rank, name, score and avatar into
 * its UI, showing a medal for the top ranks. It can count its score up over time, or hide and show
 * all its graphics without leaving its layout slot.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FriendScoreView : MonoBehaviour {
	public Image avatar;

	public TextMeshProUGUI txtRank;

	public TextMeshProUGUI txtName;

    public TextMeshProUGUI txtScore;

    public GameObject gShines;

	public GameObject[] gAvatarFrames;

	public GameObject[] gMedals;

	public bool isSelf;

    /// <summary>
    /// A float, so AnimateScore can add fractional steps; the label shows it rounded.
    /// </summary>
    private float score;

    public void SetRank(int rank = 1) {
        txtRank.text = rank.ToString();

        // Ranks past the medal count all show the last medal, e.g. with 4 medals rank 7 shows
        // index 3; a rank of 0 or less turns every medal off.
        int medalIndex = Mathf.Min(gMedals.Length - 1, rank - 1);
        for (int i = 0; i < gMedals.Length; i++) {
            if (i == medalIndex) {
                gMedals[i].SetActive(true);
            } else {
                gMedals[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Relies on the row's sibling index matching its rank.
    /// </summary>
    public void ResetRankAccordingToSiblingIndex() {
        SetRank(transform.GetSiblingIndex() + 1);
    }

    public void SetName(string friendName) {
        txtName.text = friendName.ToString();

        // The frame swap and shine apply only to the player; isSelf must already be set.
        if (isSelf) {
            gAvatarFrames[0].SetActive(true);
            gAvatarFrames[1].SetActive(false);
            gShines.SetActive(true);
        }
    }

    public float GetScore() {
        return score;
    }

    public void SetScore(float score) {
        this.score = score;
        txtScore.text = Mathf.Round(score).ToString();
    }

    public void SetAvatar(Sprite sprite) {
        // A null sprite keeps the prefab's default image.
        if (sprite != null) {
            avatar.sprite = sprite;
        }
    }

    public void Show() {
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image image in images) {
            image.enabled = true;
        }
        TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
        foreach (TextMeshProUGUI text in texts) {
            text.enabled = true;
        }
    }

    /// <summary>
    /// Only rendering components are disabled, so the GameObject stays active and keeps its layout
    /// slot.
    /// </summary>
    public void Hide() {
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image image in images) {
            image.enabled = false;
        }
        TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
        foreach (TextMeshProUGUI text in texts) {
            text.enabled = false;
        }
    }

    /// <summary>
    /// Each frame adds a share of the starting gap scaled by frame time, so counting takes about
    /// 1.5 s at any frame rate, e.g. 0 to 300 adds 200 per second. It ends exactly on the target; a
    /// target at or below the current score is set on the first frame.
    /// </summary>
    public IEnumerator AnimateScore(float targetScore) {
        float deltaScore = targetScore - score;
        while (true) {
            SetScore(score + deltaScore * Time.deltaTime / 1.5f);
            if (score >= targetScore) {
                SetScore(targetScore);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

}
