/*
 * Popup that sells the lives a player is missing and offers Facebook actions instead. Show turns
 * the number of missing lives into a gem price, or switches to a disabled "full" state when none
 * are missing, and then slides the popup in. The ask, connect and invite buttons change with the
 * login state and with whether lives are needed. After a login through the connect button, it
 * loads the player's ID, friends, app requests, level score and server commands.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using strange.extensions.mediation.impl;
using Facebook.Unity;
using DG.Tweening;


public class LifeShopView : PopupView 
{
	public TextMeshProUGUI textAmount;
	public TextMeshProUGUI textPrice;
	public TextMeshProUGUI textDescription;
	public GameObject lifeItem;
	public GameObject button;
    public GameObject gButtonAsk;
    public GameObject gButtonConnect;
    public GameObject gButtonInvite;

    private int amount;
	private int price;

	[Inject]
	public LifePurchaseCommand lifePurchaseCommand{ get; set; }

    [Inject]
    public FacebookManager facebookManager { get; set; }

    [Inject]
    public DatabaseManager databaseManager { get; set; }

    [Inject]
    public PopupCommand popupCommand { get; set; }

    public void Show(int amountNeeded)
	{
		amount = amountNeeded;


        // Price by amount: 1 costs 10, 2 costs 12, 3 costs 15, 4 costs 20 and 5 costs 25. Any
        // other amount keeps the value the price field already held, which is 0 on a fresh
        // instance.
        if (amount == 1)
        {
            price = 10;
        }
        else if (amount == 2)
        {
            price = 12;
        }
        else if (amount == 3)
        {
            price = 15;
        }
        else if (amount == 4)
        {
            price = 20;
        }
        else if (amount == 5)
        {
            price = 25;
        }

        textAmount.text = amount.ToString ();
        textPrice.text = price.ToString();
        
        // Zero means lives are full. The price is reset, and the buy button, click sound, click
        // effect and button on the item are all disabled, so OnItemSelected cannot be reached
        // through them.
        if( amount == 0 )
        {
            price = 0;

            button.SetActive (false);
            lifeItem.GetComponent<SFX> ().enabled = false;
            lifeItem.GetComponent<ButtonClickEffect> ().enabled = false;
            lifeItem.GetComponent<Button> ().enabled = false;

            textAmount.text = "Max";
            textAmount.fontSize = 60;
            textDescription.text = "Life is Full!";
        }

        // When the player is not logged in, the buttons keep the layout set in the scene.
        if (facebookManager.IsLoggedIn())
        {
            gButtonAsk.SetActive(amount != 0);
            gButtonConnect.SetActive(false);
            gButtonInvite.SetActive(amount == 0);
        }

		base.Show ();
	}

	public void OnItemSelected()
	{
		lifePurchaseCommand.Execute (amount, price);
	}


    public void OnAskForLife()
    {
        facebookManager.AskForLife();
    }


    public void OnLoginComplete()
    {
        if (Facebook.Unity.FB.IsLoggedIn == true)
        {
            // The friend, request and database loads run inside the self-ID callback, so they
            // start only after the player's ID has arrived. The app-requests popup opens only when
            // at least one request exists.
            facebookManager.GetSelfID(() =>
            {
                facebookManager.LoadFacebookFriends();
                facebookManager.GetAppRequests(() =>
                {
                    if (facebookManager.facebookAppRequests.Count > 0)
                    {
                        popupCommand.Open(PopupType.FACEBOOK_APP_REQUESTS);
                    }
                });
                StartCoroutine(databaseManager.LoadSelfLevelScore());
                StartCoroutine(databaseManager.LoadServerCommands());
            }, null);

            if (amount == 0)
            {
                gButtonAsk.SetActive(false);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(true);
            }
            else
            {
                gButtonAsk.SetActive(true);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(false);
            }
        }
        else
        {
            gButtonAsk.SetActive(false);
            gButtonConnect.SetActive(true);
            gButtonInvite.SetActive(false);
        }        
    }


    public void OnConnect()
    {
        // OnLoginComplete runs after the prompt and sets the buttons in either outcome, so the
        // connect button hidden here comes back if the login does not succeed.
        FBLogin.PromptForLogin(OnLoginComplete);
        gButtonConnect.SetActive(false);
        
    }


    public void OnInvite()
    {
        facebookManager.InviteFriends();
    }
}
