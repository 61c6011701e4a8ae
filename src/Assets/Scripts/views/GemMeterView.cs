/*
 * Shows the player's gem count and observes the injected PlayerGems subject between Start and
 * OnDestroy. A drop or an unchanged count is written to the label at once. A rise is only stored,
 * and the label counts up to it over two seconds when ExecutePendingAnimationIfAny is called
 * later.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using strange.extensions.mediation.impl;

public class GemMeterView : View, ObserverInterface
{
	[SerializeField]
	private GameObject gIcon;

    [SerializeField]
    private GameObject gMeter;

    [SerializeField]
    private TextMeshProUGUI txtGemAmount;

	private bool animationPending;
	private int amount = -1;
	private int prevAmount = -1;

	[Inject]
	public PlayerGems playerGems
	{
		get;
		set;
	}

	public void UpdateGemAmount(int newAmount, int previousAmount)
	{
		// If a second rise arrives before the pending animation runs, it overwrites both stored
		// values, so the label counts up from the latest previous amount.
		if (newAmount > previousAmount)
		{
			amount = newAmount;
			prevAmount = previousAmount;
			animationPending = true;
			return;
		}
		txtGemAmount.text = newAmount + "";
	}

	public IEnumerator AnimateGemAmount(int amount, int prevAmount)
	{
		float totalTime = 2f;
		float startedTime = Time.time;
		float currentAmount = prevAmount;
		float delta = (float)(amount - prevAmount);
		for (;;)
		{
			// Wait for frame
			yield return new WaitForEndOfFrame();

			if (Time.time - startedTime >= totalTime)
			{
				currentAmount = (float)amount;
			}
			else
			{
				// The label rises by the same amount each second: from 100 to 160 the delta is 60,
				// so each frame adds 60 × deltaTime / 2, which gives about 130 after one second.
				// The last frame snaps to the exact target.
				currentAmount += delta * Time.deltaTime / totalTime;
			}
			txtGemAmount.text = Mathf.Round(currentAmount).ToString();
			if (Time.time - startedTime >= totalTime)
			{
				this.amount = -1;
				this.prevAmount = -1;
				break;
			}
		}
	}

	public void ExecutePendingAnimationIfAny()
	{
		if (animationPending)
		{
			animationPending = false;
			StartCoroutine(AnimateGemAmount(this.amount, this.prevAmount));
		}
	}

	protected override void Start()
	{
		base.Start();
		playerGems.Attach(this);
	}

	protected override void OnDestroy()
	{
		playerGems.Detach(this);
		base.OnDestroy();
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == playerGems)
		{
			this.UpdateGemAmount(playerGems.GetAmount(), playerGems.GetPreviousAmount());
		}
	}

    public void SetVisible(bool visible = true)
    {
        gIcon.SetActive(visible);
        gMeter.SetActive(visible);

		if (visible)
		{
			// set as last sibling for bringing to front
			transform.SetAsLastSibling();
		}
    }
}
