/*
 * Fills the shop popup for one pre-level booster: shows only that booster's icon, sets its
 * description, an amount of 3 and a gem price of 60, 90 or 120, then opens the popup.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// The shop of a pre-level booster: BoosterItemView buys the booster NewBoosterShopView.boosterType names.
/// </summary>
public class PreBoosterShopView : PopupView 
{
	[SerializeField] TextMeshProUGUI txtDescription;

	[SerializeField] private GameObject gIconExtraMoves;
	[SerializeField] private GameObject gIconStripeBombs;
	[SerializeField] private GameObject gIconSuperColors;
	[SerializeField] BoosterItemView boosterItemView;

	public void Show(BoosterType boosterType)
	{
		// Each icon is set on or off explicitly, so an icon from an earlier Show doesn't stay
		// visible.
		gIconExtraMoves.SetActive(boosterType == BoosterType.PRE_LEVEL_EXTRA_MOVES);
		gIconStripeBombs.SetActive(boosterType == BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		gIconSuperColors.SetActive(boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS);

		if( boosterType == BoosterType.PRE_LEVEL_EXTRA_MOVES )
		{
			txtDescription.text = "Start the level\nwith 5 more moves!";
			boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(60);
		}
		else if( boosterType == BoosterType.PRE_LEVEL_STRIPE_BOMBS )
		{
			txtDescription.text = "Start the level\nwith 3 stripe bombs!";
			boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(90);
		}
		else if( boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS )
		{
			txtDescription.text = "Start the level\nwith 2 super colors!";
			boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(120);
		}

		// For any other booster type all three icons are off, and the text and prices keep their
		// last values when the popup opens.
		base.Show ();
	}
}
