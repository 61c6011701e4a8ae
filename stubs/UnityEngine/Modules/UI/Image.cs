// Stand-in for Unity's UnityEngine.UI.Image: only what the game calls.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		public float alphaHitTestMinimumThreshold;

		Sprite overrideSpriteValue;
		float fillAmountValue = 1f;

		// Reads back the sprite in use: the override if one is set, else sprite.
		public Sprite overrideSprite
		{
			get { return overrideSpriteValue != null ? overrideSpriteValue : sprite; }
			set { overrideSpriteValue = value; }
		}

		public float fillAmount
		{
			get { return fillAmountValue; }
			set { fillAmountValue = Mathf.Clamp01(value); }
		}

		// Sizes the RectTransform to the sprite's rect; a blank placeholder sprite has no size and leaves it as it is.
		public void SetNativeSize()
		{
			Sprite active = overrideSprite;
			RectTransform rectTransform = transform as RectTransform;
			if (active != null && rectTransform != null && active.rect.width > 0f && active.rect.height > 0f)
			{
				rectTransform.sizeDelta = active.rect.size;
			}
		}
	}
}
