/*
 * Turns taps on grid elements into booster activations and handles the hand-booster flow.
 * BeginTouch only decides whether a touch may start and flags special elements to the view.
 * EndTouch does the work: if a hand booster is selected and allowed on the tapped element, that
 * booster is created and fired. Otherwise a tapped booster is activated, paired with a
 * neighbouring passive booster when the grid finds one, and a move is spent. The command also
 * observes HandBoosterSubject; when the subject enters with the selected booster type, one booster
 * is taken from the player and from the asset store and the selection is cleared.
 */
using UnityEngine;
using System;
using System.Collections;

public sealed class ElementTouchCommand : UserTurnCommand, ObserverInterface
{
    [Inject]
    public HandBoosterSelection handBoosterSelection { get; set; }

    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    [Inject]
    public strange.extensions.injector.api.IInjectionBinder injectionBinder { get; set; }

    [Inject]
    public HandBoosterSubject handBoosterSubject { get; set; }

    [PostConstruct]
    public override void OnPostConstruct()
    {
        base.OnPostConstruct();
        // Attaching here rather than in a constructor is needed because handBoosterSubject is only
        // set once injection has finished.
        handBoosterSubject.Attach(this);
    }

    ~ElementTouchCommand()
    {
        if (handBoosterSubject != null)
        {
            handBoosterSubject.Detach(this);
        }
    }

    public bool BeginTouch(Token elementToken, CellRC touchCell)
    {
        IElement element = null;

        // The assignment inside the condition runs only when moves remain and the grid is enabled,
        // so element is non-null and passive whenever the switch is reached.
        var isBeginTouch = player.Moves > 0
            && grid.IsEnabled()
            && (element = grid.getElement(elementToken)) != null
            && element.IsPassive();

        if (isBeginTouch)
        {
            // Only kakapo, spider and spider-plank elements get special selection feedback; other
            // passive elements simply allow the touch.
            switch (element.Type)
            {
                case ElementType.KAKAPO:
                case ElementType.SPIDER:
                case ElementType.SPIDER_PLANK:
                    viewInterface.onElementSelectedSpecial(elementToken);
                    break;
            }
        }

        return isBeginTouch;
    }

    /// <summary>
    /// Returns false only while a non-notification tutorial step is showing that does not list this
    /// token as a tap target. A matching tap step is hidden.
    /// </summary>
    private bool HideTutorial(Token elementToken)
    {
        bool isSuccess = true;

        if (this.viewInterface.isTutorialActivated())
        {
            var tutorialData = this.viewInterface.getCurrentTutorialData();
            if (tutorialData != null)
            {
                if (tutorialData.IsTapType() && tutorialData.targetableTokens.Contains(elementToken))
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

    public bool EndTouch(Token touchElementToken, CellRC touchCell)
    {
        bool isTouched = false;
        IElement tapElement = null;

        if (player.Moves > 0
            && (tapElement = grid.getElement(touchElementToken)) != null
            && tapElement.IsPassive())
        {
            // Hand booster activation!
            if (handBoosterSelection.IsEmpty == false
                && this.CanActivateHandBooster(handBoosterSelection.Value, tapElement) 
                && this.HideTutorial(touchElementToken))
            {
                // This path does not spend a move or refresh the move count. The booster stock is
                // lowered separately in ObserverInterface.Update when the subject reports ENTER.
                var handBooster = CreateHandBooster(handBoosterSelection.Value);

                this.player.turnAttemptCount++;
                this.levelLogService.logHandBoosterHit(handBooster, tapElement);
                
                handBooster.activate(tapElement, touchCell);
                this.Execute();

                isTouched = true;
            }
            // Normal booster activation!
            else if (tapElement is IBoostable && this.HideTutorial(touchElementToken))
            {
                // The tapped booster is set active before the neighbour search, so the IsPassive
                // test in the visitor cannot pick it as its own partner.
                tapElement.SetElementActive();
                IElement activator = null;
                grid.VisitNextElement(
                    tapElement.RC,
                    (e) =>
                    {
                        // Each passive booster the visitor accepts is stored as activator and set
                        // active at once. The return value reports to VisitNextElement whether the
                        // element was taken.
                        bool isSelected = false;
                        if (e.IsPassive() && e is IBoostable && isSelected == false)
                        {
                            activator = e;
                            e.SetElementActive();
                            isSelected = true;
                        }
                        return isSelected;
                    }
                );

                this.player.turnAttemptCount++;
                if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                {
                    this.levelLogService.logBoosterActivationByTap(tapElement as IBoostable);
                }

                if (activator != null)
                {
                    // Chooses which element fires and which is its partner. A tapped super-color
                    // with a partner that is not super-color, or a neighbouring flyer with a
                    // tapped element that is not a flyer, makes the neighbour fire; in every other
                    // case the tapped booster fires.
                    if ((tapElement is ElementBoosterSuperColor && !(activator is ElementBoosterSuperColor))
                        || activator is HDElementBoosterFlyer && !(tapElement is HDElementBoosterFlyer))
                    {
                        // The duration returned by the combining animation becomes the coroutine's
                        // delay, so activation waits for the animation to end.
                        var delay = viewInterface.AnimateCombiningOfBoosters(
                            activator.Token,
                            tapElement.Token
                        );
                        StartCoroutine(this.ActivateBooster(activator, tapElement, delay));
                    }
                    else
                    {
                        var delay = viewInterface.AnimateCombiningOfBoosters(
                            tapElement.Token,
                            activator.Token
                        );
                        StartCoroutine(this.ActivateBooster(tapElement, activator, delay));
                    }

                    
                }
                else
                {
                    StartCoroutine(this.ActivateBooster(tapElement, null));
                }

                this.Execute();
                // Unlike the hand-booster path, tapping a booster costs one move.
                viewInterface.onPlayerMovesChanged(player.Moves -= 1);

                isTouched = true;
            }
        }

        return isTouched;
    }
    /// <summary>
    /// With no delay, yielding null still waits one frame, so activation never runs inside EndTouch
    /// itself. boosterActivator may be null, and that null is passed on to both SpreadGrass arrays
    /// and activate.
    /// </summary>
    private IEnumerator ActivateBooster(IElement booster, IElement boosterActivator, float delay = 0f)
    {
        var delayYield = delay != 0f ? new WaitForSeconds(delay) : null;
        yield return delayYield;

        IElement[] boosterCombination = new IElement[] { booster, boosterActivator };
        grid.SpreadGrass(boosterCombination, boosterCombination);
        (booster as IBoostable).activate(boosterActivator);
    }

    /// <summary>
    /// Refuses sinkers, stone heads, color flowers, honey, jelly and a torch at LIT_CHARGE.
    /// </summary>
    private bool CanActivateHandBooster(BoosterType boosterType, IElement element)
    {
        bool canActivate = element != null
            && element.IsPassive()
            && !(element is ElementSinkerAbstract
                || element is ElementBlockerStoneHead
                || element is ElementColorFlower
                || element is ElementBeeHoney
                || element is ElementJelly
                || (element is ElementTorch && (element as ElementTorch).GetCharge() == ElementTorch.LIT_CHARGE))
        ;

        // For SUPER_COLOR the target must be either a booster that is not colorable, or a
        // colorable non-booster that is not resistible. A colorable booster, or an element that is
        // neither, is refused.
        if (canActivate && boosterType == BoosterType.SUPER_COLOR)
        {
            var elementBooster = element as IBoostable;
            var elementColorable = element as IElementColorable;

            canActivate = (elementBooster != null && elementColorable == null) 
                || (elementBooster == null && elementColorable != null && (!(element is IElementResistible)));
        }

        return canActivate;
    }

    /// <summary>
    /// Returns null when the asset store has no entry for this type. Otherwise it resolves the
    /// IHandBooster bound under the type as a name, which MatchGameContext maps for HUMMER,
    /// OCTOPUS, BRUSH and SUPER_COLOR.
    /// </summary>
    private IBoostable CreateHandBooster(BoosterType boosterType)
    {
        IBoostable handBooster = null;

        var instance = handBoosterAssets.Get(boosterType);
        if (instance != null)
        {
            handBooster = injectionBinder.GetInstance<IHandBooster>(boosterType) as IBoostable;
        }

        return handBooster;
    }

    /// <summary>
    /// Acts only when its own subject is in ENTER and its booster type equals the current
    /// selection.
    /// </summary>
    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == handBoosterSubject
            && handBoosterSubject.GetState() == HandBoosterSubject.State.ENTER
            && handBoosterSelection.IsEmpty == false
            && handBoosterSubject.GetBoosterType() == handBoosterSelection.Value)
        {
            var handBooster = handBoosterAssets.Get(handBoosterSubject.GetBoosterType());
            if (handBooster != null)
            {
                player.DecreaseBoosterAsset(handBooster.HandBoosterType);
                handBooster.decrease(1);
                viewInterface.handBoosterChanged(handBooster.HandBoosterType, handBooster.Amount);
                // Clearing the selection makes the IsEmpty test fail on later notifications, so a
                // single selection is charged only once.
                handBoosterSelection.clear();
            }
            
        }
    }
}
