/*
 * Describes one tutorial step: the board cells or booster to point at, where the hint and arrow
 * sit, the hole size, the button and hint texts, the expected action and a completion callback.
 * Each Set method returns the same instance, so a step can be configured in one chained
 * expression. SetCallBack returns void and must end the chain or be called separately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialData
{
    public CellRC targetElementCellRC1;

    public CellRC targetElementCellRC2;

    public BoosterType targetBoosterType;

    public TweenCallback callBack;

    /// <summary>
    /// SetCenterRects appends to this list instead of replacing it, so two calls keep both sets.
    /// </summary>
    public List<Vector3> centerRects = new List<Vector3>();

    public float holeSize = 128f;

    public Vector3 hintPos = new Vector3(0f, 0f);

    public Vector3 arrowPos = new Vector3(0f, 1000f);

    public string txtButton = "SKIP";

    public string txtHint = string.Empty;

    /// <summary>
    /// A step that never calls SetTutorialActionType expects a swap.
    /// </summary>
    public TutorialActionType actionType = TutorialActionType.SWAP_ELEMENT;

    public List<Token> targetableTokens = new List<Token>();

    public TutorialData()
    {
    }

    public TutorialData SetCenterRects(List<Vector3> centerRects)
    {
        // Items are copied in, so later changes to the caller's list do not affect this step. A
        // null argument throws.
        for (int i = 0; i < centerRects.Count; i++)
        {
            this.centerRects.Add(centerRects[i]);
        }
        return this;
    }

    public TutorialData SetHoleSize(float holeSize)
    {
        this.holeSize = holeSize;
        return this;
    }

    public TutorialData SetHintPos(Vector3 hintPos)
    {
        this.hintPos = hintPos;
        return this;
    }

    public TutorialData SetArrowPos(Vector3 arrowPos)
    {
        this.arrowPos = arrowPos;
        return this;
    }

    public TutorialData SetButtonText(string txtButton) 
    {
        this.txtButton = txtButton;
        return this;
    }

    public TutorialData SetHintText(string txtHint)
    {
        this.txtHint = txtHint;
        return this;
    }

    public TutorialData SetTutorialActionType(TutorialActionType actionType)
    {
        this.actionType = actionType;
        return this;
    }

    public TutorialData SetTargetElementCellRC1(CellRC targetElementCellRC1)
    {
        this.targetElementCellRC1 = targetElementCellRC1;
        return this;
    }

    public TutorialData SetTargetElementCellRC2(CellRC targetElementCellRC2)
    {
        this.targetElementCellRC2 = targetElementCellRC2;
        return this;
    }

    public TutorialData SetTargetHandBoosterType(BoosterType targetBoosterType)
    {
        this.targetBoosterType = targetBoosterType;
        return this;
    }
    public TutorialData SetTargetableTokens(List<Token> targetableTokens)
    {
        // Appends like SetCenterRects, so repeated calls accumulate tokens.
        for (int i = 0; i < targetableTokens.Count; i++)
        {
            this.targetableTokens.Add(targetableTokens[i]);
        }
        return this;
    }
    /// <summary>
    /// Returns void, unlike the other setters, so it cannot be followed by further chained calls.
    /// </summary>
    public void SetCallBack(TweenCallback callBack)
    {
        this.callBack = callBack;
    }

    public bool IsTapType()
    {
        // TAP_OR_SWAP_ELEMENT makes both IsTapType and IsSwapType true.
        return actionType == TutorialActionType.TAP_ELEMENT || actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
    }

    public bool IsSwapType()
    {
        return actionType == TutorialActionType.SWAP_ELEMENT || actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
    }

    public bool IsNotificationType()
    {
        // NOTIFICATION makes both IsTapType and IsSwapType false.
        return actionType == TutorialActionType.NOTIFICATION;
    }
}
