/*
 * Shop entry that shows a life count and a gem price set in the inspector; selecting it passes
 * both values to the injected purchase command.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using strange.extensions.mediation.impl;
using Facebook.Unity;
using DG.Tweening;

public class LifeItemView : View 
{
	public TextMeshProUGUI txtLifeAmount;
	public TextMeshProUGUI txtGemAmount;
	
	public int amount;
	public int gemAmount;

	[Inject]
	public LifePurchaseCommand lifePurchaseCommand{ get; set; }


	protected override void Start()
	{
		txtLifeAmount.text = "x "+amount;
		txtGemAmount.text = ""+gemAmount;
	}

	public void OnItemSelected()
	{
		lifePurchaseCommand.Execute (amount, gemAmount);
	}
}
