/*
 * Popup that offers one booster type in three tiers. The static boosterType must be set before
 * Show. Show then picks the description, the icon sprite, and the count and gem price of each of
 * the three BoosterItemViews for that type, and only after that hands off to the base popup. Every
 * type uses the counts 3, 5 and 10; only the prices differ. Show and Hide each call
 * SetGemMeterVisible before the base transition.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public sealed class BoosterShopView : PopupView
{
	/// <summary>
	/// This is static, so callers choose the type before opening the popup. A value that matches
	/// none of the four branches leaves the texts, sprites and prices from the previous Show.
	/// </summary>
	public static BoosterType boosterType;
	public static int boosterAmount;
    public Image imgIcon1;
    public Image imgIcon2;
    public Image imgIcon3;
    public TextMeshProUGUI txtDescription;
    public Sprite sprInGameHummer;
    public Sprite sprInGameStripeHorizontal;
    public Sprite sprInGameStripeVertical;
    public Sprite sprInGameSuperColor;

    public BoosterItemView boosterItemView1;
    public BoosterItemView boosterItemView2;
    public BoosterItemView boosterItemView3;

    public override void Show(TweenCallback callback = null)
    {
        SetGemMeterVisible();

        if (boosterType == BoosterType.HUMMER)
        {
            txtDescription.text = "Foxy pounces to\nremove a single piece!";

            // icons
            imgIcon1.sprite = sprInGameHummer;
            imgIcon2.sprite = sprInGameHummer;
            imgIcon3.sprite = sprInGameHummer;
            // The sprites differ in size, so each Image is resized to its new sprite's native
            // pixel size after the swap.
            imgIcon1.SetNativeSize();
            imgIcon2.SetNativeSize();
            imgIcon3.SetNativeSize();

            // values
            boosterItemView1.SetAmount(3);
            // Larger tiers cost less per booster: 3 for 50 is about 16.7 gems each, while 10 for
            // 135 is 13.5 each.
            boosterItemView1.SetGemAmount(50);
            boosterItemView2.SetAmount(5);
            boosterItemView2.SetGemAmount(75);
            boosterItemView3.SetAmount(10);
            boosterItemView3.SetGemAmount(135);
        }
        else if (boosterType == BoosterType.BRUSH)
        {
            txtDescription.text = "Horizontal stripe to\nremove a whole line!";

            // icons
            imgIcon1.sprite = sprInGameStripeHorizontal;
            imgIcon2.sprite = sprInGameStripeHorizontal;
            imgIcon3.sprite = sprInGameStripeHorizontal;
            imgIcon1.SetNativeSize();
            imgIcon2.SetNativeSize();
            imgIcon3.SetNativeSize();

            // For this type the cost per booster falls from about 31.7 (95 for 3) to 21.5 (215 for
            // 10).
            boosterItemView1.SetAmount(3);
            boosterItemView1.SetGemAmount(95);
            boosterItemView2.SetAmount(5);
            boosterItemView2.SetGemAmount(115);
            boosterItemView3.SetAmount(10);
            boosterItemView3.SetGemAmount(215);
        }
        else if (boosterType == BoosterType.OCTOPUS)
        {
            txtDescription.text = "Vertical stripe to\nremove a whole column!";

            // icons
            imgIcon1.sprite = sprInGameStripeVertical;
            imgIcon2.sprite = sprInGameStripeVertical;
            imgIcon3.sprite = sprInGameStripeVertical;
            imgIcon1.SetNativeSize();
            imgIcon2.SetNativeSize();
            imgIcon3.SetNativeSize();

            boosterItemView1.SetAmount(3);
            boosterItemView1.SetGemAmount(100);
            boosterItemView2.SetAmount(5);
            boosterItemView2.SetGemAmount(155);
            boosterItemView3.SetAmount(10);
            boosterItemView3.SetGemAmount(285);
        }
        else if (boosterType == BoosterType.SUPER_COLOR)
        {
            txtDescription.text = "Super color to\nremove a kind of color!";

            // icons
            imgIcon1.sprite = sprInGameSuperColor;
            imgIcon2.sprite = sprInGameSuperColor;
            imgIcon3.sprite = sprInGameSuperColor;
            imgIcon1.SetNativeSize();
            imgIcon2.SetNativeSize();
            imgIcon3.SetNativeSize();

            boosterItemView1.SetAmount(3);
            boosterItemView1.SetGemAmount(175);
            boosterItemView2.SetAmount(5);
            boosterItemView2.SetGemAmount(280);
            boosterItemView3.SetAmount(10);
            boosterItemView3.SetGemAmount(535);
        }

        // All content is filled in before the base popup transition starts.
        base.Show(callback);
    }

    public override void Hide(TweenCallback callback = null)
    {
		SetGemMeterVisible(false);

		base.Hide(callback);
    }
}
