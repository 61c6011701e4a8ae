/*
 * Handles a player's swap of two neighbouring elements. Execute requires moves left and two
 * distinct, passive, movable elements exactly one unit apart, lets an active tutorial veto the
 * swap, then asks the grid to swap them. If either element is a booster or now forms a match, the
 * move is spent and the view is told the swap succeeded; otherwise the grid swap is undone and the
 * view is told it was refused. onSwapFinish runs once the swap has played out: it hits all matches
 * and, when a booster took part, spreads grass over the pair and activates the booster against the
 * other element.
 */
using System;
using UnityEngine;

public sealed class ElementSwapCommand : UserTurnCommand
{
    /// <summary>
    /// True only for two distinct, non-null movable elements whose holders are exactly one unit
    /// apart; unlike the check in Execute, passivity is not tested.
    /// </summary>
    private bool Assert(IElement e1, IElement e2)
    {
        return e1 != null
            && e2 != null
            && e1 != e2
            && Vector3.Distance(e1.Holder, e2.Holder) == 1
            && e1 is IElementMovable
            && e2 is IElementMovable
        ;
    }

    /// <summary>
    /// Returns false only while a tutorial step is showing that is neither a notification nor a
    /// swap of exactly these two cells, in either order. A matching swap step is hidden and the
    /// swap is allowed.
    /// </summary>
    private bool TryHideTutorial(IElement e1, IElement e2)
    {
        bool isSuccess = true;

        if (this.viewInterface.isTutorialActivated())
        {
            var tutorialData = this.viewInterface.getCurrentTutorialData();
            if (tutorialData != null)
            {
                if (tutorialData.IsSwapType()
                    && ((e1.RC.Equals(tutorialData.targetElementCellRC1) && e2.RC.Equals(tutorialData.targetElementCellRC2)) 
                        || (e2.RC.Equals(tutorialData.targetElementCellRC1) && e1.RC.Equals(tutorialData.targetElementCellRC2))))
                {
                    this.viewInterface.hideTutorial();
                }
                else if(false == tutorialData.IsNotificationType())
                {
                    isSuccess = false;
                }
            }
        }

        return isSuccess;
    }

    public bool Execute(ElementSwapData swapData)
    {
        bool isSwap = false;

        var element1 = grid.getElement(swapData.origin);
        var element2 = grid.getElement(swapData.destination);

        // Exactly one unit apart means only orthogonal neighbours qualify; a diagonal offset of
        // (1,1) gives about 1.414 and fails.
        if (player.Moves > 0
            && element1 is IElementMovable
            && element2 is IElementMovable
            && element1 != element2
            && element1.IsPassive()
            && element2.IsPassive()
            && Vector3.Distance(element1.Holder, element2.Holder) == 1)
        {
            // The tutorial check comes first, so a swap the tutorial blocks never reaches the
            // grid. grid.swapElement may still refuse the swap, and in that case nothing is
            // counted.
            if (this.TryHideTutorial(element1, element2) && grid.swapElement(element1, element2))
            {
                element1.SetElementActive();
                element2.SetElementActive();

                // Counted for every swap the grid accepts, including swaps that are later reversed
                // for lacking a match.
                player.turnAttemptCount++;
                // Swaps are logged only on platforms other than iPhone and Android players.
                if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                {
                    this.levelLogService.logElementSwap(element1, element2);
                }

                // Valid swap
                if (checkOnSwap(element1, element2) || checkOnSwap(element2, element1))
                {
                    this.Execute();
                    var activity = elementActivityList.Create("ElementSwapCommand OK");
                    activity.Add(element1);
                    activity.Add(element2);
                    activity.OnComplete(null);

                    viewInterface.onElementSwapped(swapData);
                    // Only a valid swap costs a move; the new count is passed straight to the
                    // view.
                    viewInterface.onPlayerMovesChanged(player.Moves -= 1);

                    isSwap = true;
                }
                // Invalid swap
                else
                {
                    // Swapping the pair back restores the board before the view animates the
                    // refusal.
                    grid.swapElement(element2, element1);
                    var activity = elementActivityList.Create("ElementSwapCommand FAIL");
                    activity.Add(element1);
                    activity.Add(element2);
                    viewInterface.onElementSwapRefused(swapData);
                }
            }
        }

        return isSwap;
    }

    // Checks on swap can happen.
    private bool checkOnSwap(IElement element, IElement swapElement)
    {
        bool isSwapValid = false;

        // Element could be null since swap between two boosters is enable.
        if (element != null)
        {
            if (element is IBoostable)
            {
                isSwapValid = true;
            }
            else
            {
                // A non-booster is valid only if the grid finds a match that includes this element
                // at its new position.
                isSwapValid = grid.HasMatches(element);
            }
        }

        return isSwapValid;
    }

    public void onSwapFinish(ElementSwapData swapData)
    {
        var element1 = grid.getElement(swapData.origin);
        var element2 = grid.getElement(swapData.destination);
        
        // The cells are read again after the swap; if either is now empty or not passive, nothing
        // is triggered.
        if (element1 != null && element2 != null && element1.IsPassive() && element2.IsPassive())
        {
            // Matches are hit before any booster is set active or fired.
            grid.HitAllMatches();

            var booster1 = element1 as IBoostable;
            var booster2 = element2 as IBoostable;

            if (booster1 != null)
            {
                element1.SetElementActive();
            }

            if (booster2 != null)
            {
                element2.SetElementActive();
            }

            // Give chance to use grass booster to distory other colors. ex: NoName 8
            if (booster1 != null)
            {
                // When both elements are boosters, only booster1 fires, with element2 as its
                // partner; booster2 is only set active.
                grid.SpreadGrass(new IElement[] { element1, element2 }, new IElement[] { element1, element2 });
                booster1.activate(element2);
            }
            else if (booster2 != null)
            {
                grid.SpreadGrass(new IElement[] { element1, element2 }, new IElement[] { element1, element2 });
                booster2.activate(element1);
            }
        }
    }
}
