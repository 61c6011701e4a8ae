/*
 * One gem pack in the shop. Start shows the amount and price and registers the item with the
 * purchaser under productID. Selecting the item covers it with a busy shroud, starts a consumable
 * purchase and logs the attempt. OnPurchasedSucceeded, OnPurchaseFailed or TurnOffSroud hide the
 * shroud again, and success also runs the gem purchase command.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

public class GemItemView : View
{
	public enum ItemTag { IP_01, IP_02, IP_03, IP_04, IP_05, IP_06, IP_07, IP_S_01, IP_S_02, IP_S_03 };
	public enum Pack { NONE, SPECIAL_DEAL };

	public GameObject gBusyShroud;
    public Purchaser purchaser;

	public int amount;
	public float price;

	public Pack pack;


    public ItemTag itemTag;
    public TextMeshProUGUI txtGemAmount;
	public TextMeshProUGUI txtPrice;
    public string productID;

    [Inject]
    public Player player { get; set; }

    [Inject]
    public PopupCommand popupCommand
    {
        get;
        set;
    }

	[Inject]
	public GemPurchaseCommand gemPurchaseCommand
	{
		get;
		set;
	}

    [Inject]
    public StatsManager statsManager { get; set; }


    protected override void Start()
	{
		txtGemAmount.text = amount.ToString() + "";
		txtPrice.text =  "$ "+ price.ToString() + "";

        purchaser.AddToDictionary(productID, this);
	}

	public void OnItemSelected()
	{
		gBusyShroud.SetActive(true);
		purchaser.BuyConsumable(productID);

        // Prices are logged in hundredths, cast to int: a price of 2.5 is sent as 250.
        statsManager.logAttemptPurchaseGems((int)player.LastPlayedLevelNumber, itemTag.ToString(), amount, (int)(price*100));


    }

    public void OnPurchasedSucceeded()
    {
        gBusyShroud.SetActive(false);
		GemItemData gemItemData = new GemItemData(amount, price);
		// A special deal also grants one each of three booster types at zero gem cost. They travel
		// in the same data object passed to the command.
		if(pack == Pack.SPECIAL_DEAL)
		{
			gemItemData.boosters = new List<BoosterItemData>();
			gemItemData.boosters.Add(new BoosterItemData(BoosterType.HUMMER, 1, 0));
			gemItemData.boosters.Add(new BoosterItemData(BoosterType.BRUSH, 1, 0));
			gemItemData.boosters.Add(new BoosterItemData(BoosterType.OCTOPUS, 1, 0));
		}
		gemPurchaseCommand.Execute(gemItemData);


        statsManager.logPurchaseCoins((int)player.LastPlayedLevelNumber, itemTag.ToString(), amount, (int)(price * 100));


    }

    public void TurnOffSroud()
    {
        gBusyShroud.SetActive(false);
    }

    public void OnPurchaseFailed()
    {
        gBusyShroud.SetActive(false);
        popupCommand.Open(PopupType.PURCHASE_FAILED, null);
    }

}
