using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class acts as an interface between controllers and views.
/// </summary>
public sealed class ViewInterface
{
    /// <summary>
    /// Views are located once, after injection, and are never looked up again.
    /// </summary>
    private GridView gridView;
    private HandBoosterAssetListView handBoosterAssetListView;
    private PlayerMovesView playerMovesView;
    public PlayerScoreView playerScoreView;
    public TutorialView tutorialView;

    [PostConstruct]
    private void onPostConstruct()
    {
        // FindObjectOfType searches only the loaded scene at this moment, so every view must
        // already exist; a view that is absent leaves its field null.
        gridView = UnityEngine.Object.FindObjectOfType<GridView>();
        handBoosterAssetListView = UnityEngine.Object.FindObjectOfType<HandBoosterAssetListView>();
        playerMovesView = UnityEngine.Object.FindObjectOfType<PlayerMovesView>();
        playerScoreView = UnityEngine.Object.FindObjectOfType<PlayerScoreView>();
        // The tutorial view is the only lookup checked for null. It is looked up after gridView so
        // that the grid it is handed below is already set.
        tutorialView = UnityEngine.Object.FindObjectOfType<TutorialView>();

        // pass gridView to tutorialView
        if (tutorialView != null)
            tutorialView.SetGrid(gridView);
    }

    #region general view interfaces

    /// <summary>
    /// Methods in this region forward straight to gridView with no null check; they assume a grid
    /// view was found.
    /// </summary>
    public void onElementCreatingStart(ElementData elementData)
    {
        gridView.onElementCreatingStart(elementData);
    }

    public void FlyAwayElement(Token elementToken)
    {
        gridView.FlyAwayElement(elementToken);
    }

    /// <summary>
    /// goalData defaults to null and is passed through unchanged.
    /// </summary>
    public void ClearElement(Token elementToken, GoalData? goalData = null)
    {
        gridView.ClearElement(elementToken, goalData);
    }

    public void DeleteElement(Token elementToken)
    {
        gridView.DeleteElement(elementToken);
    }
    
    public void elementReplacingStart(ElementReplaceData elementReplaceData)
    {
        gridView.onElementReplacing(elementReplaceData);
    }

    public void elementTransformingStart(IEnumerable<Token> originElementGroup, ElementData destinationElement)
    {
        gridView.OnElementsTransforming(originElementGroup, destinationElement);
    }

    public void onElementChanged(ElementData elementData)
    {
        gridView.onElementChanged(elementData);
    }

    public void SetElementTarget(Token elementToken, Token targetToken)
    {
        gridView.SetElementTarget(elementToken, targetToken);
    }

    public void ThrowElementIntoGoal(Token elementToken, GoalData goalData)
    {
        gridView.ThrowElementIntoGoal(elementToken, goalData);
    }

    /// <summary>
    /// isWaterTrack defaults to false for ordinary moves.
    /// </summary>
    public void onElementMoved(bool isWaterTrack = false)
    {
        gridView.onElementMoved(isWaterTrack);
    }

    public void onElementBeforeSpread(ElementData elementData)
    {
        gridView.onElementBeforeSpread(elementData);
    }

    /// <summary>
    /// Grid and booster list are toggled together so booster input follows the grid state;
    /// movesLeft goes only to the grid view.
    /// </summary>
    public void OnGridEnabled(bool enabled, int movesLeft)
    {
        gridView.OnGridEnabled(enabled, movesLeft);
        // Throws if no HandBoosterAssetListView was found at construction.
        handBoosterAssetListView.onGridEnabled(enabled);
    }

    public void handBoosterCreated(BoosterType target, int amount)
    {
        handBoosterAssetListView.onHandBoosterAssetCreated(target, amount);
    }

    public void handBoosterChanged(BoosterType target, int amount)
    {
        handBoosterAssetListView.onHandBoosterAssetAmountChanged(target, amount);
    }

    public void handBoosterSelected(BoosterType target, bool selected)
    {
        handBoosterAssetListView.onHandBoosterSelected(target, selected);
    }

    public void handBoosterEnabledOnly(BoosterType target)
    {
        handBoosterAssetListView.onEnabledOnly(target);
    }

    public void onPlayerMovesChanged(PlayerMoves moves)
    {
        // Throws if no PlayerMovesView was found at construction.
        playerMovesView.onPlayerMovesChanged(moves);
    }

    /// <summary>
    /// onComplete is optional and defaults to null.
    /// </summary>
    public void OnGridShufflingBegin(IEnumerable<Token> elementTokens, TweenCallback onComplete = null)
    {
        gridView.OnGridShufflingBegin(elementTokens, onComplete);
    }

    /// <summary>
    /// OnGridShufflingComplete is invoked when elements are re-arranged and ready to play
    /// </summary>
    /// <param name="elementGroup"></param>
    public void OnGridShufflingComplete(IEnumerable<ElementData> elementGroup)
    {
        gridView.OnGridShufflingComplete(elementGroup);
    }

    /// <summary>
    /// OnElementSelectedSpecial is invoked when an element is selected.
    /// </summary>
    /// <param name="elementToken"></param>
    public void onElementSelectedSpecial(Token elementToken)
    {
        gridView.OnElementSelectedSpecial(elementToken);
    }

    /// <summary>
    /// onElementSwapped is invoked when elements are physically swapped.
    /// </summary>
    /// <param name="elementSwapData"></param>
    public void onElementSwapped(ElementSwapData elementSwapData)
    {
        gridView.SwapElements(elementSwapData);
    }

    /// <summary>
    /// OnElementSwapRefused is invoked when swap refused because of invalid or inert move
    /// </summary>
    /// <param name="elementSwapData"></param>
    public void onElementSwapRefused(ElementSwapData elementSwapData)
    {
        gridView.OnElementSwapRefused(elementSwapData);
    }

    public void onElementSwapRefusedSpecial(Token elementToken)
    {
        gridView.OnElementSwapRefusedSpecial(elementToken);
    }

    public void OnElementSwapHinted(IEnumerable<Token> elementGroup)
    {
        gridView.OnElementSwapHinted(elementGroup);
    }
    #endregion

    public void onGridInitialized(GridData data)
    {
        gridView.onGridInitialized(data);
    }

    /// <summary>
    /// OnElementPayout shows and animates pop messages
    /// </summary>
    /// <param name="amount">points earned</param>
    /// <param name="goalDescriptor">which type of goal these points belong to</param>
    /// <param name="rc">a reference point to animate the pop up</param>
    public void onElementPayout(int amount, GoalDescriptor goalDescriptor, CellRC rc, ElementSize? elementSize = null)
    {
        // elementSize is optional; null is passed on as is.
        gridView.onElementPayout(amount, goalDescriptor, rc, elementSize);
    }

    public void StartCoinFlight(Vector3 endPosition, System.Action onComplete)
    {
        playerMovesView.StartCoinFlight(endPosition, onComplete);
    }

    /// <summary>
    /// The failed view is searched for on every call rather than cached, so it only needs to exist
    /// at dismissal time. If none is found the dismissal does nothing.
    /// </summary>
    public void onLevelReplayDismissed()
    {
        var levelFailedView = UnityEngine.Object.FindObjectOfType<LevelFailedView>();
        if (levelFailedView != null)
        {
            levelFailedView.Replay();
        }
    }

    public void onScoreChanged(int value)
    {
    }

    public void onScoreSetup(int[] starScores)
    {
    }

    #region Spreading
    /// <summary>
    /// SpreadElements animates spreadElements around and replaces specified at certain moment
    /// </summary>
    /// <param name="spreadElements"></param>
    /// <param name="replaceElements"></param>
    /// <param name="replaceCallBack"></param>
    public void SpreadElements(Token elementSpreader, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack)
    {
        gridView.SpreadElements(elementSpreader, spreadElements, replaceElements, replaceCallBack);
    }
    #endregion

    public GameObject getElement(Token token)
    {
        return gridView.getElement(token);
    }

    #region Tutorial

    public void addTutorial(List<TutorialData> dataList)
    {
        // Tutorial methods use tutorialView without a check, even though its lookup can yield
        // null.
        tutorialView.addTutorial(dataList);
    }

    public bool hasTutorial()
    {
        return tutorialView.hasTutorial();
    }

    // show all the tutorial data
    public void showTutorial()
    {
        tutorialView.showTutorial();
    }

    // hide tutorial data
    public void hideTutorial()
    {
        tutorialView.hideTutorial();
    }

    public bool isTutorialActivated()
    {
        // Reads activeSelf of the shroud object itself, so a shroud whose parent is inactive still
        // reports true.
        return tutorialView.tutorialShroudGrid.gameObject.activeSelf;
    }

    // return the current tutorial data
    public TutorialData getCurrentTutorialData()
    {
        return tutorialView.getCurrentTutorialData();
    }

    #endregion

    #region Boosters animations
    /// <summary>
    /// StripeEffect instantiates and animates the visual effects for the stripes
    /// </summary>
    /// <param name="rc">this effect's position</param>
    /// <param name="rotationDegree">the rotation of this effect</param>
    /// <param name="onTest">called when test is complete to apply booster's effect on the grid</param>
    public void StripeEffect(CellRC rc, float rotationDegree, TweenCallback onTest = null)
    {
        gridView.StripeEffect(rc, rotationDegree, onTest);
    }

    /// <summary>
    /// Animation for Square Bomb
    /// </summary>
    /// <param name="rc"></param>
    public void SquareBombEffect(CellRC rc, ElementColor elementColor)
    {
        gridView.SquareBombEffect(rc, elementColor);
    }

    /// <summary>
    /// Animation for shooting bomb bold
    /// </summary>
    /// <param name="rc"></param>
    public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor)
    {
        gridView.SquareBombBoldEffect(rc, elementColor);
    }

    /// <summary>
    /// Delete a cage
    /// </summary>
    /// <param name="cageToken"></param>
    public void DeleteCage(Token cageToken)
    {
        gridView.DeleteCage(cageToken);
    }
    #endregion

    /// <summary>
    /// Played at the end of winning. Returns YieldInstruction to sync it with level complete callback call.
    /// </summary>
    public CustomYieldInstruction NotifyPlayerOnWinning()
    {
        return gridView.ShowYouWin();
    }

    public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken)
    {
        gridView.SwapSpiderBetweenPlanks(spiderPlankToken, endPlankToken);
    }

    public float AnimateCombiningOfBoosters(Token booster, Token activator)
    {
        return gridView.AnimateCombiningOfBoosters(booster, activator);
    }

    public void ShootRainbow(Token supercolorElement, List<Token> elementList, TweenCallback onComplete)
    {
        gridView.ShootRainbow(supercolorElement, elementList, onComplete);
    }

    /// <summary>
    /// Uses the tutorial view's conversion, not the grid's; arguments are row first, then column.
    /// </summary>
    public Vector3 ConvertToTutorialPosition(int row, int column)
    {
        return tutorialView.ConvertToPosition(row, column);
    }

    /// <summary>
    /// All three callbacks are passed on unchanged; onComplete receives a CellHolder.
    /// </summary>
    public void AnimateBoosterFlyer(Token flyerToken, Token boosterToken, IEnumerable<CellHolder> defeatCellHolders, TweenCallback onHitNearestCells, TweenCallback onTakeoff, TweenCallback<CellHolder> onComplete)
    {
        gridView.AnimateBoosterFlyer(flyerToken, boosterToken, defeatCellHolders, onHitNearestCells, onTakeoff, onComplete);
    }

    /// <summary>
    /// value defaults to true, so a one-argument call activates the element.
    /// </summary>
    public void SetElementStatusActive(Token elementToken, bool value = true)
    {
        gridView.SetElementStatusActive(elementToken, value);
    }
}
