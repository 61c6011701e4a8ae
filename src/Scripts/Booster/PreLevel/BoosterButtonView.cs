/*
 * Drives one pre-level booster toggle. It shows the owned count or an add icon, turns the booster
 * on or off for the coming level, or opens the booster shop when none are owned. It listens to two
 * subjects from Awake until OnDestroy and reacts to count changes and purchase confirmations for
 * its own booster type.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public abstract class BoosterButtonView : View, ObserverInterface
{
	private BoosterType boosterType;

	[SerializeField]
	private GameObject gameObjectAmount;
	[SerializeField]
	private TextMeshProUGUI textAmount;
	[SerializeField]
	private GameObject gameObjectAdd;
	[SerializeField]
	private SFX sfx;
	[SerializeField]
	private Material mGrey;

	private Toggle toggle;
	/// <summary>
	/// Stays at zero until the first count notification for this type arrives, so a click before
	/// then opens the shop.
	/// </summary>
	private int amount;
	private bool isLocked;

	public BoosterButtonView(BoosterType boosterType)
	{
		this.boosterType = boosterType;
	}

	[Inject]
	public PreLevelBoosterEnableCommand preLevelBoosterEnableCommand { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public PlayerBoosterAsset playerBoosterAsset { get; set; }

	[Inject]
	public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }

	protected override void Awake()
	{
		base.Awake();
		toggle = GetComponent<Toggle>();
		playerBoosterAsset.Attach(this);
		popupBoosterPurchaseCongratsCommand.Attach(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		playerBoosterAsset.Detach(this);
		popupBoosterPurchaseCongratsCommand.Detach(this);
	}

	private void UpdateAmount(int newAmount)
	{
		// After Lock, count updates are ignored so the amount and add icons that Lock hid stay
		// hidden.
		if (isLocked)
		{
			return;
		}

		amount = newAmount;
		textAmount.text = amount.ToString();
		// The count badge shows only when there is stock and the booster is not already selected.
		// The add icon shows at zero or below.
		gameObjectAmount.SetActive(amount > 0 && !toggle.isOn);
		gameObjectAdd.SetActive(amount <= 0);
	}

	public void OnClick()
	{
		if (toggle.isOn)
		{
			toggle.isOn = false;
			preLevelBoosterEnableCommand.Execute(boosterType, false);
		}
		else if (amount > 0)
		{
			toggle.isOn = true;
			preLevelBoosterEnableCommand.Execute(boosterType, true);
		}
		else
		{
			// The shop reads the booster type from this static field, so it must be set before the
			// popup opens.
			NewBoosterShopView.boosterType = boosterType;
			popupCommand.Open(PopupType.PRE_BOOSTER_SHOP, null);
		}

		if (sfx)
		{
			sfx.PlaySound();
		}
	}

	public void OnToggle()
	{
		if (amount > 0)
		{
			gameObjectAmount.SetActive(!toggle.isOn);
		}
	}

	public void Lock()
	{
		gameObjectAmount.SetActive(false);
		gameObjectAdd.SetActive(false);
		toggle.enabled = false;

		Image[] images = transform.GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			image.material = mGrey;
			image.raycastTarget = false;
		}

		isLocked = true;
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		// The subject holds only the latest changed type, so notifications for other boosters are
		// skipped.
		if (theChangedSubject == playerBoosterAsset && playerBoosterAsset.GetBoosterType() == boosterType)
		{
			UpdateAmount(playerBoosterAsset.GetAmount());
		}
		else if (theChangedSubject == popupBoosterPurchaseCongratsCommand && popupBoosterPurchaseCongratsCommand.GetBoosterType() == boosterType)
		{
			// A confirmed purchase of this booster selects it at once, as a click with stock
			// would.
			toggle.isOn = true;
			preLevelBoosterEnableCommand.Execute(boosterType, true);
		}
	}
}
