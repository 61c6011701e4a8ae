/*
 * Sets the congrats text for a gem or life purchase and opens the popup.
 */
using TMPro;

public sealed class PurchaseCongratsView : PopupView
{
	public TextMeshProUGUI txtDescription;

	public void ShowGemCongrats(GemItemData gemItemData)
	{
		txtDescription.text = string.Format("You got {0} gems!", gemItemData.amount);
		base.Show();
	}

	public void ShowLifeCongrats(int lifeAmount)
	{
		// One life reads "1 life"; any other count uses "lives".
		txtDescription.text = string.Format("You got {0} {1}!", lifeAmount, lifeAmount == 1 ? "life" : "lives");
		base.Show();
	}
}
