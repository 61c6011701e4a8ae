/*
 * Base for step-by-step tutorials: each step places an arrow and a text bubble, and the tutorial
 * hides itself once it is complete. Invalidate reads the stored step through UpdatePlayerPrefsStep
 * and applies it via SetStep, which saves the new step, calls UpdateState to show or hide and
 * place the arrow and bubble, then reports the step to the single onStep listener. Steps move only
 * while the GameObject is active or during Invalidate. Subclasses can override step storage,
 * completion and bubble placement.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public abstract class HDRoomAndMapTutorial : MonoBehaviour
{
    [SerializeField]
    protected GameObject tutorialBubble;

    [SerializeField]
    private GameObject tutorialArrow;

    [SerializeField]
    private TextMeshProUGUI textInBubble;

    /// <summary>
    /// Arrow anchors and bubble local positions, indexed by step; a step with no entry leaves the
    /// arrow or bubble where it was.
    /// </summary>
    [SerializeField]
    private Transform[] arrowPositions;

    [SerializeField]
    private Vector3[] bubblePositions;

    protected List<string> bubbleTexts = new List<string>();

    /// <summary>
    /// Lets SetStep run during Invalidate even when the GameObject is inactive.
    /// </summary>
    private bool isInitializing = true;

    public const int INITIAL_STEP = 0;
    protected int currentStep = INITIAL_STEP;

    private Action<int> onStep = null;

    /// <summary>
    /// Vertical offset added to each arrow anchor.
    /// </summary>
    protected float delta = 0f;

    /// <summary>
    /// One looping arrow bounce, created on first use and killed in OnDestroy.
    /// </summary>
    private Tweener tutorialArrowTweener = null;

    private void Awake()
    {
        Invalidate();
    }

    private void OnDestroy()
    {
        if (tutorialArrowTweener != null)
        {
            tutorialArrowTweener.Kill();
        }
    }

    /// <summary>
    /// False disables the component and hides the GameObject; true re-reads the step, which shows
    /// the tutorial again if it is not complete.
    /// </summary>
    public virtual void SetEnabled(bool value = true)
    {
        enabled = value;
        if (enabled)
        {
            Invalidate();
        }
        else
        {
            SetActive(false);
        }
    }
    private void Invalidate()
    {
        isInitializing = true;
        var newStep = UpdatePlayerPrefsStep(null);
        SetStep(newStep);
        isInitializing = false;
    }

    /// <summary>
    /// Stores a step and returns the one in effect; null means read only. The base ignores the
    /// value and always returns 0, so with it SetStep always lands on step 0.
    /// </summary>
    protected virtual int UpdatePlayerPrefsStep(int? value = null)
    {
        return INITIAL_STEP;
    }

    /// <summary>
    /// By default only step 0 is incomplete, so one step is enough.
    /// </summary>
    protected virtual bool IsComplete()
    {
        return currentStep > INITIAL_STEP;
    }

    protected virtual void UpdateState()
    {
        var isEnabled = !IsComplete();

        SetActive(isEnabled);

        if(isEnabled)
        {
            SetCurrentStepArrow();
            SetCurrentStepBubble();
        }
    }

    protected void SetCurrentStepBubble()
    {
        if (currentStep >= 0 && currentStep < bubblePositions.Length)
        {
            SetBubblePosition(bubblePositions[currentStep]);
        }

        if (currentStep >= 0 && currentStep < bubbleTexts.Count)
        {
            SetBubbleText(bubbleTexts[currentStep]);
        }
    }

    protected virtual void SetBubblePosition(Vector3 newBubblePosition)
    {
        tutorialBubble.transform.localPosition = newBubblePosition;
    }

    protected void SetBubbleText(string newText)
    {
        textInBubble.text = newText;
    }

    private void GoToNextStep()
    {
        if (!IsComplete())
        {
            // Goes through SetStep, so the step storage, show or hide and onStep all apply.
            SetStep(currentStep + 1);
        }
    }

    public void SetStep(int step)
    {
        if (GetActive() || isInitializing)
        {
            currentStep = UpdatePlayerPrefsStep(step);
            UpdateState();
            if (onStep != null)
            {
                onStep(currentStep);
            }
        }
    }

    public int GetStep()
    {
        return currentStep;
    }

    /// <summary>
    /// Works only while active: passedStep becomes current, then it advances if still incomplete,
    /// so PassStep(0) requests step 1.
    /// </summary>
    public void PassStep(int passedStep)
    {
        if (GetActive())
        {
            currentStep = passedStep;
            GoToNextStep();
        }
    }

    public void OnClick()
    {
        GoToNextStep();
    }

    void SetActive(bool value = true)
    {
        if (gameObject.activeSelf != value)
        {
            gameObject.SetActive(value);
        }
    }

    public bool GetActive()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Replaces any earlier listener; only one is kept.
    /// </summary>
    public void OnStep(Action<int> action)
    {
        onStep = action;
    }

    protected void SetCurrentStepArrow()
    {
        if (currentStep >= 0 && currentStep < arrowPositions.Length)
        {
            var arrowTransform = arrowPositions[currentStep];
            if (arrowTransform != null)
            {
                // The arrow goes to its anchor's world x and y plus delta, at z 0.
                SetArrowPosition(new Vector3(arrowTransform.position.x, arrowTransform.position.y + delta));
            }
        }
    }

    protected void SetArrowPosition(Vector3 value)
    {
        if (tutorialArrow != null)
        {
            // The parent moves, so the arrow's own looping bounce of 40 units up over 2 seconds
            // keeps running around the new spot.
            tutorialArrow.transform.parent.transform.position = value;
            if (tutorialArrowTweener == null)
            {
                tutorialArrowTweener = tutorialArrow.transform.DOPunchPosition(Vector3.up * 40f, 2f, 1, 0f).SetLoops(-1);
            }
        }
    }
}
