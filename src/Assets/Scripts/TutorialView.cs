/*
 * Queues tutorial steps and shows them one at a time on a shroud over the grid. addTutorial
 * appends steps, showTutorial takes the first off the queue and lays out its highlight holes,
 * hint, arrow and texts, and hideTutorial hides the shroud and runs that step's callback. SetGrid
 * must run before ConvertToPosition, which maps a grid cell into the shroud's local space. A step
 * stays current until resetData or onFinish clears it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using strange.extensions.mediation.impl;

public class TutorialView : View
{
    public TutorialShroudGrid tutorialShroudGrid;

    private GridView gridView;
    private List<TutorialData> tutorialDataList = new List<TutorialData>();
    private TutorialData currentTutorialData;

    protected override void Awake()
    {
        base.Awake();

        // the shroud shows only while a tutorial is shown
        tutorialShroudGrid.gameObject.SetActive(false);
    }

    public void SetGrid(GridView gridView)
    {
        this.gridView = gridView;
        tutorialShroudGrid.tutorialView = this;
    }

    public void addTutorial(List<TutorialData> dataList)
    {
        tutorialDataList.AddRange(dataList);
    }

    public bool hasTutorial()
    {
        return tutorialDataList.Count > 0;
    }

    // shows the next tutorial data on the shroud
    public void showTutorial()
    {
        // Does nothing while the shroud is already showing, so a second call can't skip a step
        // before the player has seen the one on screen.
        if (tutorialDataList.Count == 0 || tutorialShroudGrid.gameObject.activeSelf)
        {
            return;
        }

        currentTutorialData = tutorialDataList[0];
        tutorialDataList.RemoveAt(0);

        tutorialShroudGrid.tutorialView = this;
        tutorialShroudGrid.gameObject.SetActive(true);
        tutorialShroudGrid.image.raycastTarget = true;

        // Old highlight centres are cleared before this step's are added, so holes from the step
        // before don't remain.
        tutorialShroudGrid.ResetCenterInRect();
        foreach (Vector3 center in currentTutorialData.centerRects)
        {
            tutorialShroudGrid.AddCenterInRect(center);
        }
        tutorialShroudGrid.UpdateHighlights(currentTutorialData.holeSize);

        tutorialShroudGrid.SetHintPosition(currentTutorialData.hintPos);
        tutorialShroudGrid.SetArrowPosition(currentTutorialData.arrowPos);
        tutorialShroudGrid.SetText(currentTutorialData.txtHint);
        tutorialShroudGrid.SetButtonText(currentTutorialData.txtButton);
    }

    // hides the current tutorial data and calls its callback
    public void hideTutorial()
    {
        // The callback is read before Hide, and currentTutorialData is left set, so
        // getCurrentTutorialData still returns the step after hiding.
        TweenCallback callBack = currentTutorialData != null ? currentTutorialData.callBack : null;

        tutorialShroudGrid.Hide();

        if (callBack != null)
        {
            callBack();
        }
    }

    public TutorialData getCurrentTutorialData()
    {
        return currentTutorialData;
    }

    public void resetData()
    {
        tutorialDataList.Clear();
        currentTutorialData = null;
    }

    public void onFinish()
    {
        currentTutorialData = null;
    }

    // the position of a grid cell on the shroud
    public Vector3 ConvertToPosition(int row, int column)
    {
        return tutorialShroudGrid.transform.InverseTransformPoint(gridView.convertToPosition(row, column));
    }
}
