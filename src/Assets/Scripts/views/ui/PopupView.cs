/*
 * Base for popups that slide or grow onto the main canvas behind the shared shroud and slide away
 * before destroying themselves. The serialized align type sets the entry start and end positions,
 * the exit target, and how AdjustLayout scales the popup to the canvas. Opening fades the shroud
 * in first and only then tweens the popup. Closing tweens the popup out, then fades the shroud out
 * and destroys the object, after which OnDestroy pops it from the injected popup stack if it is on
 * top. Awake looks up the canvas tagged MainCanvas, which Show, Hide and AdjustLayout all read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;

[RequireComponent(typeof(RectTransform))]
public abstract class PopupView : View
{
	public enum State
	{
		OPEN,
		CLOSED,
		BUSY
	};
	public enum AlignType 
	{ 
		CENTER, 
		LEFT, 
		RIGHT, 
		LEFT_AND_RIGHT, 
		STRETCH_HORIZONTALLY, 
		MAIN_MENU, 
		GEM_SHOP,
		ONE
	}


	protected PopupView.State state;

	/// <summary>
	/// Set per popup in the inspector; it chooses the entry motion, the exit motion and the scaling
	/// rule.
	/// </summary>
	[SerializeField] private PopupView.AlignType alignType;

	protected static float OPENING_DURATION = 0.5f;
	protected static float CLOSING_DURATION = 0.5f;

	protected DeviceOrientation currentOrientation;

	/// <summary>
	/// Set by the first SlideOut or HidePopUpSimple, so repeated close requests start no second
	/// tween and no second destroy.
	/// </summary>
	private bool isDestroying;

	private Canvas mainCanvas;

	private GemMeterView gemMeterView;

	/// <summary>
	/// Callback used by the parameterless OnCancel. It is set through SetOnCancel and is null until
	/// then.
	/// </summary>
	private TweenCallback onCancel;

	[Inject]
	public Stack<PopupView> popups { get; set; }	



	/// <summary>
	/// Scales the popup, records the device orientation and looks up the gem meter. AdjustLayout
	/// reads mainCanvas, so this must run after Awake.
	/// </summary>
	public virtual void init()
	{
		AdjustLayout();

		currentOrientation = Input.deviceOrientation;

		gemMeterView = FindObjectOfType<GemMeterView>();
	}

	protected override void Awake()
	{
		base.Awake();

		// Without an object carrying this tag, mainCanvas stays null, and the methods that read
		// its rect throw.
		GameObject baseCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
		if (baseCanvas != null)
		{
			mainCanvas = baseCanvas.GetComponent<Canvas>();
		}
	}

	public virtual void OnCancel()
	{
		OnCancel(onCancel);
	}



	public virtual void OnCancel( TweenCallback  callback )
	{
		Hide(callback);
	}



	public virtual void Show(TweenCallback callback = null)
	{
		Rect rect = (transform as RectTransform).rect;
		Rect canvasRect = mainCanvas.GetComponent<RectTransform>().rect;

		float scaleX;
		scaleX = transform.localScale.y;

		transform.localPosition = transform.localPosition + Vector3.forward;

		if (alignType == AlignType.CENTER || alignType == AlignType.ONE)
		{
			// Starts one canvas width left of centre and slides to the centre with an overshooting
			// ease.
			transform.localPosition = new Vector3(-canvasRect.width * 1.0f, 0.0f, transform.localPosition.z);
			SlideIn(new Vector3(0.0f, 0.0f, transform.localPosition.z), OPENING_DURATION, Ease.OutBack, callback);
		} else if (alignType == AlignType.LEFT)
		{
			// Starts fully left of the canvas and ends flush with its left edge. With a canvas
			// 1000 wide and a popup 400 wide at scale 1, it moves from -1300 to -300, so the popup
			// spans -500 to -100.
			transform.localPosition = new Vector3(-canvasRect.width * 1.5f + rect.width * scaleX * 0.5f, 0.0f, transform.localPosition.z);
			SlideIn(new Vector3((-canvasRect.width * 0.5f) + (rect.width * scaleX * 0.5f), 0.0f, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
		} else if (alignType == AlignType.RIGHT)
		{
			transform.localPosition = new Vector3(canvasRect.width * 1.5f - rect.width * scaleX * 0.5f, 0.0f, transform.localPosition.z);
			SlideIn(new Vector3((canvasRect.width * 0.5f) - (rect.width * scaleX * 0.5f), 0.0f, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
		} else if (alignType == AlignType.LEFT_AND_RIGHT)
		{
			// Appears at the centre by growing from zero back to the scale it already had, which
			// AdjustLayout set.
			transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z);
			Vector3 targetScale = transform.localScale;
			transform.localScale = Vector3.zero;
			ScaleIn(targetScale, OPENING_DURATION, Ease.OutBack, callback);
		} else if (alignType == AlignType.STRETCH_HORIZONTALLY)
		{
			transform.localPosition = new Vector3(0.0f, -50.0f, transform.localPosition.z);
			Vector3 targetScale = transform.localScale;
			transform.localScale = new Vector3(0.0f, 0.0f);
			ScaleIn(targetScale, OPENING_DURATION, Ease.OutBack, callback);
		}

		else if( alignType == AlignType.MAIN_MENU )
		{
			// Same horizontal slide as LEFT, but the popup's top edge sits on the canvas top.
			transform.localPosition = new Vector3(-canvasRect.width * 1.5f + rect.width * scaleX * 0.5f, (canvasRect.height * 0.5f) - rect.height * scaleX * 0.5f, transform.localPosition.z);
			SlideIn(new Vector3((-canvasRect.width * 0.5f) + (rect.width * scaleX * 0.5f), (canvasRect.height * 0.5f) - rect.height * scaleX * 0.5f, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
		}

		AudioManager.Play(SFX.Type.POPUP_IN);
	}

	protected void SlideIn(Vector3 endPosition, float duration, Ease easeType, TweenCallback callback)
	{
		// The move starts only when the shroud fade-in calls back. With no shroud instance that
		// callback runs at once.
		HDShroudView.FadeIn(() => { 
			ShortcutExtensions.DOLocalMove(transform, endPosition, duration, false).SetEase(easeType).OnComplete(callback);
		});
	}

	protected void ScaleIn(Vector3 toScale, float duration, Ease easeType, TweenCallback callback)
	{
		HDShroudView.FadeIn(() => {
			ShortcutExtensions.DOScale(transform, toScale, duration).SetEase(easeType).OnComplete(callback);
		});
	}

	public virtual void Hide(TweenCallback callback = null)
	{
		Rect rect = (transform as RectTransform).rect;
		Rect canvasRect = mainCanvas.GetComponent<RectTransform>().rect;

		float scaleX;
		scaleX = transform.localScale.x;

		// Each branch moves the popup off the canvas and destroys it through SlideOut. CENTER and
		// ONE leave to the right, although they enter from the left.
		if (alignType == AlignType.LEFT)
		{
			SlideOut(new Vector3(-canvasRect.width * 1.5f + rect.width * scaleX * 0.5f, 0.0f, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
		} else if (alignType == AlignType.RIGHT)
		{
			SlideOut(new Vector3(canvasRect.width * 1.5f - rect.width * scaleX * 0.5f, 0.0f, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
		} else if (alignType == AlignType.CENTER)
		{
			SlideOut(new Vector3(canvasRect.width, 0.0f, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
		} else if (alignType == AlignType.ONE)
		{
			SlideOut(new Vector3(canvasRect.width, 0.0f, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
		} else if (alignType == AlignType.LEFT_AND_RIGHT)
		{
			SlideOut(new Vector3(0.0f, canvasRect.height, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
		}  else if (alignType == AlignType.STRETCH_HORIZONTALLY)
		{
			SlideOut(new Vector3(0.0f, canvasRect.height, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
		} else if( alignType == AlignType.MAIN_MENU )
		{
			SlideOut(new Vector3(-canvasRect.width * 1.5f + rect.width * scaleX * 0.5f, (canvasRect.height * 0.5f) - rect.height * scaleX * 0.5f, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
		} else
		{
			// Reached only by GEM_SHOP, which also has no entry motion in Show. It is destroyed at
			// once, and the shroud is not touched.
			Destroy(gameObject);

			if (callback != null)
			{
				callback();
			}
		}

		AudioManager.Play(SFX.Type.POPUP_OUT);
	}

	protected void SlideOut(Vector3 toPos, float duration, Ease easeType, TweenCallback callback = null)
	{
		if (!isDestroying)
		{
			isDestroying = true;

			// Destruction and the callback wait for the exit tween to finish and then for the
			// shroud fade-out.
			DOTween.Sequence().Append(ShortcutExtensions.DOLocalMove(transform, toPos, duration, false).SetEase(easeType)).AppendCallback(delegate {				
				HDShroudView.FadeOut(() => {

					Destroy(this.gameObject);

					if (callback != null)
					{
						callback();
					}
				});
			});
		}
	}

	protected void HidePopUpSimple( TweenCallback callback = null )
	{
		if (!isDestroying)
		{
			isDestroying = true;

			// Same close as SlideOut, but with no movement: only the shroud fades before the popup
			// is destroyed.
			DOTween.Sequence ().AppendCallback (delegate {				
				HDShroudView.FadeOut(() => {
					
					Destroy(this.gameObject);
					
					if (callback != null)
					{
						callback();
					}
				}); 
			});
		}
	}


	public virtual void UseLandscapeLayout()
	{
		AdjustLayout();
	}



	public virtual void UsePortraitLayout()
	{
		AdjustLayout();
	}



	public virtual void AdjustLayout()
	{
		Rect rect = (transform as RectTransform).rect;
		Rect canvasRect = mainCanvas.GetComponent<RectTransform>().rect;

		// A rect with no size is treated as canvas-sized, so the height divisions below do not
		// divide by zero.
		if (rect.size == Vector2.zero)
		{
			rect.size = canvasRect.size;
		}

		float scaleFactor = 1.0f;

		if (alignType == AlignType.ONE)
		{
			scaleFactor = 1;
		}
		else if (alignType == AlignType.CENTER)
		{
			// Popup height becomes 80% of the canvas height. For example, a popup 600 tall on a
			// canvas 1500 tall gets 1200 / 600 = 2.
			scaleFactor = (canvasRect.height * 0.8f) / rect.height;
		}
		else if (alignType == AlignType.LEFT || alignType == AlignType.RIGHT)
		{
			scaleFactor = canvasRect.height / rect.height;
		}
		else if (alignType == AlignType.LEFT_AND_RIGHT)
		{
			// Height becomes the larger of 400 units and 40% of the canvas height, and the Left
			// Side and Right Side children fill the width beside Background. These children must
			// exist, or Find returns null and the call throws. With a canvas 1000x2000 and a rect
			// height of 400: scale 800 / 400 = 2, local width 500, a background 300 wide gives
			// sides of 100 placed at ±200.
			scaleFactor = Mathf.Max(400, canvasRect.height * 0.4f) / rect.height;
			float localWidth = canvasRect.width / scaleFactor;
			GameObject background = transform.Find("Background").gameObject;
			float backgroundWidth;
			backgroundWidth = background.GetComponent<RectTransform>().rect.width;
			GameObject left = background.transform.Find("Left Side").gameObject;
			GameObject right = background.transform.Find("Right Side").gameObject;
			float sideWidth = (localWidth - backgroundWidth) / 2.0f;
			left.GetComponent<RectTransform>().sizeDelta = new Vector2(sideWidth, rect.height);
			right.GetComponent<RectTransform>().sizeDelta = new Vector2(sideWidth, rect.height);
			left.transform.localPosition = new Vector3(-(backgroundWidth + sideWidth) * 0.5f, 0.0f, 0.0f);
			right.transform.localPosition = new Vector3((backgroundWidth + sideWidth) * 0.5f, 0.0f, 0.0f);
		}
		else if (alignType == AlignType.STRETCH_HORIZONTALLY)
		{
			scaleFactor = Mathf.Max(400, canvasRect.height * 0.4f) / rect.height;
			// Also capped so the scaled popup is no wider than the canvas. Background is then
			// stretched to the canvas width in local units.
			scaleFactor = Mathf.Min(scaleFactor, canvasRect.width / rect.width);
			float localWidth = canvasRect.width / scaleFactor;
			GameObject background = transform.Find("Background").gameObject;
			background.GetComponent<RectTransform>().sizeDelta = new Vector2(localWidth, rect.height);
		}

		else if( alignType == AlignType.MAIN_MENU )
		{
			if (Utils.IsLandscape() == true)
			{
				// In landscape the height-fit scale is multiplied by 1.5.
				scaleFactor = canvasRect.height * 1.0f / rect.height * 1.5f;

			}
			else
			{
				scaleFactor = canvasRect.height * 1.0f / rect.height;
			}
				
			ScrollRect[] scrollRects = GetComponentsInChildren<ScrollRect>();
			foreach(ScrollRect scrollRect in scrollRects)
			{
				// Viewports get the canvas height in the popup's local units, so after scaling
				// they span the full canvas height.
				scrollRect.viewport.sizeDelta = new Vector2(scrollRect.viewport.sizeDelta.x, canvasRect.height/scaleFactor);
			}
		}

		// Uniform scale. ONE and GEM_SHOP keep 1.
		transform.localScale = Vector3.one * scaleFactor;
	}

	protected void SetGemMeterVisible(bool value = true)
	{
		if (gemMeterView != null)
		{
			gemMeterView.SetVisible(value);
		}
	}

	protected void GemMeterExecutePendingAnimationIfAny()
	{
		// Retries the lookup when init found no meter or was never called.
		if (gemMeterView == null)
		{
			gemMeterView = FindObjectOfType(typeof(GemMeterView)) as GemMeterView;
		}

		if (gemMeterView != null)
		{
			gemMeterView.ExecutePendingAnimationIfAny();
		}
	}
	override protected void OnDestroy()
	{
		// Pops only when this popup is on top, so destroying a popup lower in the stack leaves the
		// stack unchanged.
		if (popups != null && popups.Count > 0 && popups.Peek() == this)
		{
			popups.Pop();
		}

		base.OnDestroy();
	}

	public void SetOnCancel(TweenCallback callback)
	{
		onCancel = callback;
	}
}
