/*
 * Reward popup that plays a reveal sequence when the gift box is clicked. The box slides down and
 * plays its "open" animation. One second later the shines grow in, the reward items fly out one by
 * one into a grid, three confetti systems start half a second apart, and finally the button scales
 * in. Closing the popup first runs any pending gem meter animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;

public sealed class CoinQuestCongratsView : PopupView
{
	public SkeletonGraphic skeletonGraphic;
	public GameObject[] gShines;
	public GameObject[] gItems;
	public GameObject gButton;
    public ParticleSystem[] psConfettis;
    public GameObject gDescription;

    public AudioSource sfxOpen;
    public AudioSource[] sfxMatches;


    public void OnGiftBoxClicked()
    {
        gDescription.SetActive(false);
        skeletonGraphic.gameObject.GetComponent<SpineGraphicPlayerWithInterval>().CancelInvoke();

        Sequence sequence = DOTween.Sequence();
        sequence.Append(skeletonGraphic.transform.DOLocalMove(new Vector3(0.0f, -620.0f), 0.25f));
        skeletonGraphic.AnimationState.SetAnimation(0, "open", false);

        StartCoroutine(AfterGiftBoxClicked());
    }

	public IEnumerator AfterGiftBoxClicked()
	{
		yield return new WaitForSeconds(1.0f);

        if (AudioSFX.muted == false)
        {
            sfxOpen.Play();
        }

        for (int i = 0; i < gShines.Length; i++)
		{
            // Alpha is a fraction from 0 to 1 (255 × 0.375 / 255 = 0.375). Index 1 gets 0.75 and
            // scale 1.5, index 2 gets full alpha and scale 1.2, and every other index keeps 0.375
            // and 1.8.
            float achievedAlpha = 255.0f * 0.375f / 255.0f;
            float achievedScale = 1.8f;
            if (i == 1)
            {
                achievedAlpha = 255.0f * 0.75f / 255.0f;
                achievedScale = 1.5f;
            }
            else if (i == 2)
            {
                achievedAlpha = 1.0f;
                achievedScale = 1.2f;
            }

            Sequence sequence = DOTween.Sequence();
            sequence.Append(gShines[i].transform.DOScale(Vector3.one * achievedScale, 0.5f).SetEase(Ease.OutBack));

            Image[] images = gShines[i].GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                sequence = DOTween.Sequence();
                sequence.Append(image.DOColor(new Color(1.0f, 1.0f, 0.0f, achievedAlpha), 0.5f));
            }
        }

        yield return new WaitForSeconds(0.15f);

        for (int i = 0; i < gItems.Length; i++)
		{
            // The source is copied to a local so each delayed callback plays its own item's sound.
            // sfxMatches needs at least as many entries as gItems.
            AudioSource asFly = sfxMatches[i];

            Sequence sequence = DOTween.Sequence();
            sequence.SetDelay(0.25f * i).AppendCallback(() => {
                if (AudioSFX.muted == false)
                {
                    asFly.Play();
                }
            });

			sequence = DOTween.Sequence();
			sequence.SetDelay(0.25f * i).Append(gItems[i].transform.DOScale(Vector3.one, 0.4f));

			sequence = DOTween.Sequence();
			// Items fill rows of three, 400 units apart: i = 4 lands at x = 0 (column 1) and y =
			// 200 (row 1).
			sequence.SetDelay(0.25f * i).Append(gItems[i].transform.DOLocalMoveX(-400.0f + 400.0f * (i % 3), 1.0f));
			sequence.Join(gItems[i].transform.DOLocalMoveY(600.0f - 400.0f * (i / 3), 1.0f).SetEase(Ease.OutBack));
		}

		yield return new WaitForSeconds(0.5f);

        // psConfettis needs at least three entries.
        psConfettis[0].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        psConfettis[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        psConfettis[2].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);

		yield return new WaitForSeconds(0.5f);

		// The button appears about 3.4 s after the click, from the waits of 1 + 0.15 + 0.5 × 4 +
		// 0.25 seconds.
		Sequence seq = DOTween.Sequence();
		seq.Append(gButton.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
	}

	public override void OnCancel(TweenCallback callback)
	{
        GemMeterExecutePendingAnimationIfAny();

        base.OnCancel(callback);
	}
}
