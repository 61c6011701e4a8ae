/*
 * Shows the purchase congratulations popup for a gem pack, placed in depth by stack size, and
 * passes the pack data to the view.
 */
using DG.Tweening;
using UnityEngine;

public sealed class PopupGemPurchaseCongratsCommand : PopupCommand
{
	public void Open(GemItemData gemItemData)
	{
		PurchaseCongratsView purchaseCongratsView = Create<PurchaseCongratsView>(PopupType.PURCHASE_CONGRATS);
		purchaseCongratsView.transform.localPosition = new Vector3(purchaseCongratsView.transform.localPosition.x, purchaseCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
		purchaseCongratsView.ShowGemCongrats(gemItemData);
		popups.Push(purchaseCongratsView);
	}
}
