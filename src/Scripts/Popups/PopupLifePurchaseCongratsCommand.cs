/*
 * Shows the purchase congratulations popup for bought lives, built and placed like the gem
 * variant, and passes the life count to the view.
 */
using DG.Tweening;
using UnityEngine;

public sealed class PopupLifePurchaseCongratsCommand : PopupCommand
{
	public void Open(int lifeAmount)
	{
		PurchaseCongratsView purchaseCongratsView = Create<PurchaseCongratsView>(PopupType.PURCHASE_CONGRATS);
		purchaseCongratsView.transform.localPosition = new Vector3(purchaseCongratsView.transform.localPosition.x, purchaseCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
		purchaseCongratsView.ShowLifeCongrats(lifeAmount);
		popups.Push(purchaseCongratsView);
	}
}
