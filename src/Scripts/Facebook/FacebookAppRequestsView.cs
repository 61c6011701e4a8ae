/*
 * A popup that lists the pending Facebook app requests. init adds one row per request. OnAccept
 * goes through the selected rows: it grants a life for each request that is not an ask and gathers
 * the asks, so lives are sent back in one call. It then closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookAppRequestsView : PopupView
{
	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private GameObject listItemPrefab;

	[Inject]
	public FacebookManager facebookManager { get; set; }

	[Inject]
	public Player player { get; set; }

	private List<FacebookFriendAppRequestView> requestViews = new List<FacebookFriendAppRequestView>();

	public override void init()
	{
		base.init();

		foreach (FacebookAppRequest request in facebookManager.facebookAppRequests)
		{
			FacebookFriend friend = facebookManager.GetFacebookFriendByID(request.GetFacebookID());
			FacebookFriendAppRequestView requestView = Instantiate(listItemPrefab, scrollRect.content).GetComponent<FacebookFriendAppRequestView>();
			// The friend is looked up by the request's sender id to fill in the row's name and
			// picture.
			requestView.Init(request.GetRequestID(), request.GetFacebookID(), friend.GetFacebookName(), friend.GetProfilePicture(), request.GetActionType());
			requestViews.Add(requestView);
		}
	}

	public void OnAccept()
	{
		List<string> askers = new List<string>();
		List<string> askRequestIds = new List<string>();

		foreach (FacebookFriendAppRequestView requestView in requestViews)
		{
			if (!requestView.GetSelected())
			{
				continue;
			}

			// Anything other than an ask, including NONE, is treated as a received life.
			if (requestView.GetActionType() == ActionType.ASK_LIFE)
			{
				askers.Add(requestView.GetFacebookID());
				askRequestIds.Add(requestView.GetRequestID());
			}
			else
			{
				// a life a friend sent
				player.AddLife(1, 0);
				facebookManager.DeleteAppRequest(requestView.GetRequestID());
			}
			// A handled request leaves the manager's list whichever branch ran, so a later listing
			// skips it.
			facebookManager.facebookAppRequests.RemoveAll(request => request.GetRequestID() == requestView.GetRequestID());
		}

		if (askers.Count > 0)
		{
			// Selected asks are answered in one call with their request ids, and only when at
			// least one ask was selected.
			facebookManager.AcceptRequestsAndSends(askers, askRequestIds);
		}

		OnCancel();
	}
}
