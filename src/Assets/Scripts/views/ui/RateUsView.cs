/*
 * OnRate opens a fixed link, then closes the popup as cancel would.
 */
using UnityEngine;

public sealed class RateUsView : PopupView
{
	public void OnRate()
	{
		Application.OpenURL("market://details?id=com.valralix.homecraft");
		OnCancel();
	}
}
