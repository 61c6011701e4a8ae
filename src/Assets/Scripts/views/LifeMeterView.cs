/*
 * Shows the countdown to the next life on the life meter while the injected life timer runs. The
 * view observes the timer, and when the timer reports START it runs a coroutine on the context
 * view that works out the remaining time each second from the timer's start time and a fixed
 * 1800-second period. The countdown is cut short when the life count reaches five, and a countdown
 * that runs out on its own stops the timer. Start attaches and then calls the observer update
 * once, so a timer that is already running shows its countdown straight away.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using System;

public sealed class LifeMeterView : View, ObserverInterface
{
	private bool unlimitedMode;

	private ContextView contextView;

	[SerializeField]
	private TextMeshProUGUI txtTime;

	bool isTimerEnd = false;

	/// <summary>
	/// Handle of the countdown running on the context view, or null when none is running.
	/// StopTicking and OnDestroy check it before stopping.
	/// </summary>
	private Coroutine tickingCoroutine;

	#region Strange IoC's [Inject]-attributed properties

	[Inject(ContextKeys.CONTEXT_VIEW)]
	public GameObject contextViewGameObject { get; set; }

	[Inject]
	public PlayerLifeTimer playerLifeTimer { get; set; }

	[Inject]
	public PlayerLife playerLife { get; set; }

	#endregion

	private void SetTimeText(string str = null)
	{
		txtTime.text = str;
	}

	#region ViewBase Overridden Methods
	protected override void Start()
	{
		contextView = contextViewGameObject.GetComponent<ContextView>();

		playerLifeTimer.Attach(this);

		base.Start();

		SetTimeText();
		((ObserverInterface)this).Update(playerLifeTimer);
	}

	protected override void OnDestroy()
	{
		playerLifeTimer.Detach(this);

		if (tickingCoroutine != null)
		{
			// The coroutine runs on the context view rather than on this object, so it keeps
			// running after this view is gone unless it is stopped here.
			contextView.StopCoroutine(tickingCoroutine);
		}

		base.OnDestroy();
	}
	#endregion

	#region ObserverInterface Implementation
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == playerLifeTimer)
		{
			PlayerLifeTimer.State state = playerLifeTimer.GetState();

			switch (state)
			{
			case PlayerLifeTimer.State.START:
				StartTicking(playerLifeTimer.GetLife(), playerLifeTimer.GetTime());
				break;
			}
		} else if (theChangedSubject == playerLife)
		{
            Debug.Log("@@@> theChangedSubject == playerLife Update()");
            UpdateLife(playerLife.GetCount());
		}
	}
	#endregion

	void UpdateLife(int lifeCount)
	{
		if (unlimitedMode == false && lifeCount >= 5)
		{
			StopTicking();
		}
	}

	private void StopTicking()
	{
		if (tickingCoroutine != null)
		{
            Debug.Log("@@@> StopTicking()");
            contextView.StopCoroutine(tickingCoroutine);

			SetTimeText(string.Empty);

			tickingCoroutine = null;

            isTimerEnd = false;
		}
	}

	private void StartTicking(int life, DateTime started)
	{
        Debug.Log("@@@> StartTicking() life = " + life);
        // At five or more lives no countdown starts. Setting isTimerEnd makes any loop still
        // running exit without stopping the timer.
        if (life >= 5)
        {
            isTimerEnd = true;
            return;
        }

        Debug.Log("@@@> Call StopTicking()");
        StopTicking();

        isTimerEnd = false;
		tickingCoroutine = contextView.StartCoroutine(CoroutineTicking(1800, started));
	}

	private IEnumerator CoroutineTicking(int duration, DateTime started)
	{
		Debug.Log("@@@> CoroutineTicking()");
		// Remaining seconds plus one. A timer started 100 s ago gives 1800 - 100 + 1 = 1701, which
		// is shown as 28:21.
		double seconds = (duration - (DateTime.Now - started).TotalSeconds) + 1.0;

		while (seconds >= 0.0)
		{
			SetTimeText(string.Format("{0:D2}:{1:D2}", (int)seconds / 60, (int)seconds % 60));

			if (isTimerEnd)
				break;
			yield return new WaitForSeconds(1.0f);

			seconds = (duration - (DateTime.Now - started).TotalSeconds) + 1.0;
		}

		Debug.Log("@@@> CoroutineTicking() End ");
		SetTimeText(string.Empty);

		tickingCoroutine = null;


        // Only a countdown that ran out stops the timer; one that ended through isTimerEnd leaves
        // the timer as it is.
        if (isTimerEnd == false)
        {
            playerLifeTimer.Stop();
        }
	}
}
