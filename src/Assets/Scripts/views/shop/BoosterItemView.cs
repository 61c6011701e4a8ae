/*
 * One booster tier in the shop, shown as a count like "x N" and a gem price. Selecting it runs the
 * injected purchase command with its count, its price and the booster type that NewBoosterShopView
 * holds statically.
 */
using UnityEngine;
using TMPro;
using strange.extensions.mediation.impl;

public class BoosterItemView : View
{
    public TextMeshProUGUI txtBoosterAmount;
	public TextMeshProUGUI txtGemAmount;

	public int amount;
	public int gemAmount;

	[Inject]
	public BoosterPurchaseCommand boosterPurchaseCommand
	{
		get;
		set;
	}

	protected override void Start()
	{
		base.Start();
        txtBoosterAmount.text = "x " + amount.ToString();
        txtGemAmount.text = gemAmount.ToString();
	}

	public void SetAmount(int amount)
	{
		this.amount = amount;
		txtBoosterAmount.text = "x " + amount.ToString();
	}

	public void SetGemAmount(int gemAmount)
	{
		this.gemAmount = gemAmount;
		txtGemAmount.text = gemAmount.ToString();
	}

    public void OnItemSelected()
	{
        boosterPurchaseCommand.Execute(new BoosterItemData(NewBoosterShopView.boosterType, amount, gemAmount));
	}


}
