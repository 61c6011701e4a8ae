using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using strange.extensions.mediation.impl;
using strange.extensions.context.api;

public class LoadingView : View, ObserverInterface
{
	private const float SHOWING_DURATION = 0.25f;
	private const float HIDING_DURATION = 0.4f;

	/// <summary>
	/// Static so a newly loaded LoadingView resumes the same hint sprite and ring angle as the
	/// previous one.
	/// </summary>
	public static int whichSprite = 0;
	public static float ringZRotation = 0;
	public static Vector3[] targetLevelIconPositions = new Vector3[3];

	[SerializeField]
	private Image backDropImage;

	[SerializeField]
	private Image hintImage;

	[SerializeField]
	private Image loadingRingImage;

	public Sprite[] sprites;

	private RectTransform rectTransform;

	#region Strange IoC's [Inject]-attributed properties
	[Inject]
	public LoadingViewSubject loadingViewSubject{ get; set; }
	#endregion Strange IoC's [Injection]-attributed properties



	#region ViewBase Overridden Methods	
	protected override void Awake()
	{
		base.Awake();

		loadingViewSubject.Attach(this);

		rectTransform = loadingRingImage.GetComponent<RectTransform>();
	}
	
	protected override void Start()
	{
		base.Start();
		// It is expected that the ShowLoadingViewCommand is going to be executed before this so the ordering
		// of ObserverInterface update method invocation should not matter. Just in case the OnUpdate() method
		// doesn't get the appropriate update, updating the Sprite again to sync with the latest value of whichSprite
		// variable.
		UpdateSprite();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		loadingViewSubject.Detach(this);
	}
	#endregion 	// ViewBase Overridden Methods

	private void ChangeHintSprite()
	{
		// The int overload excludes the max, so the index stays inside sprites; sprites must not
		// be empty or UpdateSprite throws.
		whichSprite = Random.Range(0, sprites.Length);
		UpdateSprite();
	}

	public void UpdateSprite()
	{
		// Restores the ring angle saved by the previous instance so the spin looks continuous
		// across scene loads.
		loadingRingImage.transform.eulerAngles = new Vector3(0.0f, 0.0f, ringZRotation);
		hintImage.sprite = sprites[whichSprite];
	}

	private void Show()
	{
		StartCoroutine(RoutineShow());
	}

	private void Hide()
	{
		StartCoroutine(RoutineShow(false));
	}

	private IEnumerator RoutineShow(bool showOrHide = true)
	{
		// We need to temporarily set the visibility of the gameobject
		// in order to show the sliding here.
		backDropImage.gameObject.SetActive(true);
		hintImage.gameObject.SetActive(true);
		loadingRingImage.gameObject.SetActive(true);

		float duration = (showOrHide == false ? HIDING_DURATION : SHOWING_DURATION);
			
		float startedTime = Time.time;
		float t = 0.0f;
			
		while (t < duration)
		{
			Color color = Color.white;
			// Alpha follows elapsed time over the duration; hiding at t = 0.2 of 0.4 gives alpha
			// 0.5.
			color.a = showOrHide == false ? (1.0f - (t / duration)) : (t / duration);
			loadingRingImage.color = color;
				
			yield return new WaitForEndOfFrame();
			
			t = Time.time - startedTime;
		}
			
		// The loop exits before t reaches the duration, so the final alpha is set exactly here.
		Color transparentColor = new Color(1.0f, 1.0f, 1.0f, (float)(showOrHide == false ? 0 : 1));
		loadingRingImage.color = transparentColor;

		if (showOrHide == false)
		{
			// If hiding it is conditional that it will eventually be hidden
			// even if we set the visibility above to true.
			backDropImage.gameObject.SetActive(false);
			hintImage.gameObject.SetActive(false);
			loadingRingImage.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Frame-rate independent spin of 50 degrees per second, clockwise.
		rectTransform.Rotate(new Vector3(0.0f, 0.0f, -50.0f * Time.deltaTime));

		// Saved every frame for the next instance to pick up.
		ringZRotation = loadingRingImage.transform.eulerAngles.z;
	}

	#region ObserverInterface Implementation
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == loadingViewSubject)
		{
			LoadingViewSubject.State state = loadingViewSubject.GetState();

			switch (state)
			{
			case LoadingViewSubject.State.CHANGE:
				ChangeHintSprite();
				break;

			case LoadingViewSubject.State.SHOW:
				Show();
				break;

			case LoadingViewSubject.State.HIDE:
				Hide();
				break;
			}
		}
	}
	#endregion ObserverInteface Implementation
}
