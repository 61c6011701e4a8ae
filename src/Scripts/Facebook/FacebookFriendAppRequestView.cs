/*
 * Shows one incoming friend request row, either a request for a life or a sent life, and lets the
 * player tick or untick it. Callers read back the selection, request id, Facebook id and action
 * type to act on it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FacebookFriendAppRequestView : MonoBehaviour
{
	public Image avatar;
	public TextMeshProUGUI textDescription;
	public GameObject gIconLife;
	public GameObject gIconLetter;
	public GameObject gCheckSelected;
	public GameObject gCheckUnselected;

	/// <summary>
	/// Rows start selected, so a row the player never touches reads as selected.
	/// </summary>
	private bool isSelected = true;
	private float startingScale = 1f;
	private string requestid = string.Empty;
	private string fbid = string.Empty;
	private ActionType actionType = ActionType.NONE;

	public void Init(string requestid, string fbid, string fbname, Sprite sprite, ActionType actionType)
	{
		this.requestid = requestid;
		this.fbid = fbid;
		this.actionType = actionType;

		// Other action types leave the icons and text as the prefab set them.
		if (actionType == ActionType.ASK_LIFE)
		{
			gIconLife.SetActive(false);
			gIconLetter.SetActive(true);
			textDescription.text = fbname + " needs help!\nSend a free life!";
		}
		else if (actionType == ActionType.SEND_LIFE)
		{
			gIconLife.SetActive(true);
			gIconLetter.SetActive(false);
			textDescription.text = fbname + " sent you a life!";
		}

		SetAvatar(sprite);
	}

	public void SetStartingScale(float scale)
	{
		startingScale = scale;
		transform.localScale = Vector3.one * scale;
	}

	public void OnSelect()
	{
		isSelected = !isSelected;

		if (isSelected)
		{
			gCheckSelected.SetActive(true);
			gCheckUnselected.SetActive(false);
			// Unselecting tweens the row to 95% of the starting scale and reselecting restores it.
			// With a starting scale of 0.8 the row goes to 0.76 and back, so SetStartingScale
			// should run before any taps.
			DOTween.Sequence().Append(transform.DOScale(startingScale, 0.1f).SetEase(Ease.OutBack));
		}
		else
		{
			gCheckSelected.SetActive(false);
			gCheckUnselected.SetActive(true);
			DOTween.Sequence().Append(transform.DOScale(startingScale * 0.95f, 0.1f).SetEase(Ease.OutSine));
		}
	}

	public void SetAvatar(Sprite sprite)
	{
		// A null sprite keeps whatever avatar image is already shown.
		if (sprite != null)
		{
			avatar.sprite = sprite;
		}
	}

	public bool GetSelected()
	{
		return isSelected;
	}

	public string GetRequestID()
	{
		return requestid;
	}

	public string GetFacebookID()
	{
		return fbid;
	}

	public ActionType GetActionType()
	{
		return actionType;
	}
}
