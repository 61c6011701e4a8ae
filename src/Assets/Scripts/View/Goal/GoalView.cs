/*
 * Shows one goal as an icon, a count of what is still left, and a check mark that pops in on
 * completion. init fetches the icon through goalSpriteProvider, so SetGoalSpriteProvider must come
 * first. init then sizes the icon to 108x108, hides the mark and draws the current result.
 * AnimateTaking pulses the whole view before it applies a new result.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoalView : GoalAbstractView
{
    [SerializeField]
    private GameObject image;

    [SerializeField]
    protected TextMeshProUGUI text;

    [SerializeField]
    protected GameObject gCheckMark;

    private ElementType elementType;

    public override void init (GoalData goalData, ObjectiveAbstractView objectiveView)
    {
        base.init(goalData, objectiveView);

        // goalSpriteProvider is used without a null check, so it must already be set.
        Sprite goalSprite = goalSpriteProvider.fetch(goalData.descriptor);

        elementType = goalData.descriptor.elementType;

        setImageSprite(goalSprite, new Vector2(108f, 108f));

        if (gCheckMark != null)
        {
            gCheckMark.SetActive(false);
        }

        OnGoalResultChanged(goalData);
    }

    protected override void Awake()
    {
        SetAmount();
    }

    protected virtual void SetAmount(GoalData? goalData = null)
    {
        // Remaining = plan - fact: plan 10 and fact 3 give "7". A fact of 10 or 12 gives zero or
        // less and blank text, as does null from Awake.
        int restGoalResult = goalData != null
                                ? goalData.Value.plan - goalData.Value.fact
                                : 0;

        SetAmountText(restGoalResult <= 0 ? string.Empty : restGoalResult.ToString());
    }

    protected void SetAmountText(string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    protected GameObject GetImage()
    {
        return this.image;
    }

    private void setImageSprite(Sprite sprite, Vector2 mySize)
    {
        if (this.image != null)
        {
            Image imageComp = this.image.GetComponent<Image>();

            if (imageComp != null)
            {
                imageComp.sprite = sprite;

                imageComp
                    .GetComponent<RectTransform>()
                    .sizeDelta = mySize;
            }
        }
    }

    /// <summary>
    /// Unlike the base, this does not forward to objectiveView. The mark pops only when fact equals
    /// plan exactly, and each such call restarts it from scale zero over 0.5s.
    /// </summary>
    public override void OnGoalResultChanged(GoalData goalData)
    {
        SetAmount(goalData);

        if (gCheckMark != null && goalData.fact == goalData.plan)
        {
            if (gCheckMark.activeSelf == false)
            {
                gCheckMark.SetActive(true);
            }

            gCheckMark.transform.localScale = Vector3.zero;

            DOTween.Sequence().Append(gCheckMark.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        }
    }

    public override void AnimateTaking(GoalData? goalData = null)
    {
        // Grows to 110% in 0.1s and shrinks back in 0.1s; the new result shows only after this
        // 0.2s pulse.
        var sequence = DOTween.Sequence()
            .Append(transform.DOScale(Vector3.one * 1.1f, .1f))
            .Append(transform.DOScale(Vector3.one, .1f));

        if (goalData != null)
        {
            sequence.AppendCallback(() => OnGoalResultChanged((GoalData)goalData));
        }
    }

    public ElementType GetElementType()
    {
        return elementType;
    }

    public override GoalViewType GetGoalViewType()
    {
        return GoalViewType.BASKET;
    }
}
