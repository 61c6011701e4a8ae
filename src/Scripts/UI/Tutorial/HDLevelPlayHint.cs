/*
 * One-step hint saying coins are short; on OK it hides and runs the inspector-set onOK event, and
 * close only hides it. Its bubble slides in from far left.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class HDLevelPlayHint : HDRoomAndMapTutorial
{
    [SerializeField]
    private UnityEvent onOK;

    public HDLevelPlayHint()
    {
        // Text for step 0; delta lifts the arrow 300 units above its anchor.
        bubbleTexts.Add("Not enough coins. Beat design levels to earn more coins!");
        delta = 300f;
    }

    public void OnButtonOkClick()
    {
        SetEnabled(false);

        // GetPersistentEventCount counts only listeners set in the inspector, so onOK fires only
        // when at least one is set there.
        if(onOK != null && onOK.GetPersistentEventCount() > 0){
            onOK.Invoke();
        }
    }

    public void OnButtonCloseClick()
    {
        SetEnabled(false);
    }
    
    protected override void SetBubblePosition(Vector3 newBubblePosition)
    {
        // The bubble jumps to world x -3000, then moves to its local target in 0.5 seconds with an
        // OutBack overshoot.
        tutorialBubble.transform.position = Vector3.left * 3000f;
        tutorialBubble.transform.DOLocalMove(newBubblePosition, 0.5f).SetEase(Ease.OutBack);
    }

}
