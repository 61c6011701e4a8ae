using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public sealed class HDShroudView: MonoBehaviour
{
	private const float FADE_DURATION = 0.25f;
	private static bool shroudIsEnabled = true;

	public static HDShroudView instance;

	private Image image;
	private float initialOpacity;
	private float opacity;
	private int references;


	private void Awake()
	{
		// Declare singleton
		if (instance == null)
		{
			instance = this;
		}

		// Grabbing the reference for fading
		image = GetComponent<Image>();

		// Setup default opacity only if image is valid
		if (image != null)
		{
			// Enabling raycast so it would block the touches of other objects underneath
			image.raycastTarget = true;

			// Start visibility and opacity
			opacity = initialOpacity = image.color.a;
			// Starts hidden, keeping the scene's alpha as the default fade target.
			SetVisible(false);
		}
	}



	public static void FadeIn(TweenCallback onComplete = null, float? opacity = null)
	{
		if (instance != null)
		{
			instance.SetOpacity(opacity);
			instance.StartFade(true, onComplete);
		} else
		{
			// The callback runs even with no shroud, so callers' chains (popup tweens, destroys)
			// still continue.
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}



	public static void FadeOut(TweenCallback onComplete = null)
	{
		if (instance != null)
		{
			instance.StartFade(false, () => {
				// Reset after fading out so the next FadeIn without an opacity uses the scene
				// alpha again.
				instance.SetOpacity(instance.initialOpacity);

				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
		else
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}



	private void StartFade(bool inOrOut, TweenCallback onComplete)
	{
		if (shroudIsEnabled)
		{
			StartCoroutine(CoroutineFade(inOrOut, onComplete));
		} else
		{
			// With the shroud disabled, callers still get their callback at once.
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}



	public bool GetVisible()
	{
		return image.enabled;
	}



	private void SetOpacity(float? newOpacity = null)
	{
		opacity = (newOpacity == null ? initialOpacity : (float)newOpacity);
	}



	private void SetVisible(bool value = true)
	{
		if (image.enabled != value)
		{
			image.enabled = value;
		}
	}



	private System.Collections.IEnumerator CoroutineFade(bool inOrOut, TweenCallback onComplete)
	{
		// Decrement the reference count if inOrOut is false
		if (!inOrOut)
		{
			// references counts open fade-ins. Nested popups: the first FadeIn animates and makes
			// it 1, a second skips the animation and makes it 2; only the FadeOut that brings it
			// back to 0 animates away.
			references--;
		}

		// Show or Hide the shroud only if reference count is Zero
		if (references == 0)
		{
			// Show shroud first
			SetVisible(true);

			// Animate here
			System.Action<float> fadeOpacity = (float t) => {
				Color color = image.color;
				// Fading in with opacity 0.6, at t = 0.125 alpha is 0.5 × 0.6 = 0.3.
				color.a = (((inOrOut == false ? FADE_DURATION - t : t) / FADE_DURATION) * opacity);
				image.color = color;
			};
			float startedTime = Time.time;
			float t = 0.0f;
			while (t < FADE_DURATION)
			{
				fadeOpacity(t);
				yield return new WaitForEndOfFrame();
				t = Time.time - startedTime;
			}

			// The loop stops short of FADE_DURATION, so the end value is applied exactly here.
			fadeOpacity(FADE_DURATION);

			// Hide shroud at the end
			SetVisible(inOrOut);
		}

		// Increment the reference count if inOrOut is true
		if (inOrOut)
		{
			references++;
		}

		// Execute the callback
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
