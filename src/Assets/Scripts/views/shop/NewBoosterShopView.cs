/*
 * Popup that offers a pack of one booster type. Show sets the description, the matching icon, a
 * quantity of three and a gem price for that type, and then opens the popup. Awake gathers the
 * three icons so that only the selected one is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using strange.extensions.mediation.impl;
using Facebook.Unity;
using DG.Tweening;
using System.Collections.Generic;

public class NewBoosterShopView : PopupView 
{
	public static BoosterType boosterType;

	[SerializeField] TextMeshProUGUI txtDescription;

	[SerializeField] private GameObject gIconHammer;
	[SerializeField] private GameObject gIconBrush;
    [SerializeField] private GameObject gIconSuperColor;
    [SerializeField] BoosterItemView boosterItemView;

	private List<GameObject> listIcons;

	protected override void Awake()
	{
		base.Awake();

		listIcons = new List<GameObject>();

		listIcons.Add(gIconHammer);
		listIcons.Add(gIconBrush);
        listIcons.Add(gIconSuperColor);
	}

	protected override void Start()
	{
		base.Start();
	}

	public void Show(BoosterType boosterType)
	{
		// A type that matches none of these branches leaves the text, icon and prices as they were
		// before.
		if( boosterType == BoosterType.HUMMER )
		{
			txtDescription.text="Hammer pounces to\nremove a single piece!";
			ShowIcon(gIconHammer);
		    boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(50);
		}
		else if( boosterType == BoosterType.BRUSH  )
		{
			txtDescription.text = "Horizontal stripe to\nremove a whole line!";
			ShowIcon(gIconBrush);
			boosterItemView.SetAmount (3);
			boosterItemView.SetGemAmount (95);
		}
		else if( boosterType == BoosterType.SUPER_COLOR  )
		{
			txtDescription.text = "Super color to\nremove a kind of color!";
			ShowIcon(gIconSuperColor);
			boosterItemView.SetAmount (3);
			boosterItemView.SetGemAmount (175);
		}

		base.Show ();
	}

	private void ShowIcon( GameObject gIcon )
	{
		// Activates the given icon and deactivates every other one. A null or unlisted argument
		// hides all three.
		for( int i = 0; i < listIcons.Count; i++ )
		{
			if( listIcons[i] == gIcon )
			{
				listIcons[i].SetActive (true);
			}
			else
			{
				listIcons[i].SetActive (false);
			}
		}
	}
}
