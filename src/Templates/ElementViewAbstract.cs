/*
 * Base view for a board element. init copies the token, cell holder and swappability from
 * ElementData and sizes a touch box. Subclasses override init, onChanged, startDestroying and
 * Remove for their own visuals and then call back into the base. Movement, goal flight and hints
 * run on DOTween sequences or coroutines, and each finished step is reported to the shared
 * GridView. SetGrid must come first, since onChanged, movement and removal use gridView without a
 * null check.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class ElementViewAbstract : MatchGameViewAbstract
{
    #region Logics Properties
    public Token Token { get; private set; }
    public ElementType ElementType { get; private set; }
    public CellHolder Holder { get; private set; }

    [Inject]
    public ModelInterface modelInterface { get; set; }

    public Token TargetElementToken
    {
        get { return this.targetElementToken; }
    }
    #endregion

    #region Visual Properties
    static Color ActiveColor = new Color(1f, 0.4f, 0.4f, 0.5f);
    static Color InactiveColor = new Color(1f, 1f, 1f, 0f);
    bool isSwappable = false;
    #endregion

    #region Members
    protected GridView gridView;
    protected Sequence floatingSequence;

    private Bounds touchBounds = default(Bounds);
    private Token targetElementToken;
    Image StatusImage;
    /// <summary>
    /// Holds the hops for the next startMoving call, one CellHolder each; startMoving clears it and
    /// sets it to null, so it must be assigned again before every move.
    /// </summary>
    public RouteList route;
    private Tween hintTween;
    /// <summary>
    /// True from the first update of a hint tween until that tween completes or is killed; while it
    /// is set, touch tweens are refused.
    /// </summary>
    private bool hasHintPlaying;
    #endregion

    #region Update Logics
    /// <summary>
    /// Starts with an invalid target token, so TargetElementToken reports no target until SetTarget
    /// is called.
    /// </summary>
    public ElementViewAbstract()
    {
        this.targetElementToken.invalidate();
    }

    protected override void Awake()
    {
        base.Awake();

        CreateStatusImage();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetElementType(ElementType elementType)
    {
        this.ElementType = elementType;
    }
    public void SetGrid(GridView gridView)
    {
        this.gridView = gridView;
    }

    public virtual void init(ElementData elementData)
    {
        if (gridView != null && gameObject != null)
            gridView.setElement(gameObject, elementData.token);
        
        this.Token = elementData.token;
        this.Holder = elementData.Holder;
        this.isSwappable = elementData.isSwappable;

        this.targetElementToken.invalidate();
        // Scale is reset before TransformVector so that a scale left by an earlier punch or shrink
        // tween does not distort the world-space touch box.
        this.transform.localScale = Vector3.one;
        // The bounds span the element's whole footprint in cells: a 2 by 1 element gets twice the
        // cell width and one cell of height.
        var boundSize = ViewConstant.GRID_CELL_SIZE;
        boundSize.x *= elementData.size.width;
        boundSize.y *= elementData.size.height;

        this.touchBounds.size = this.transform.TransformVector(boundSize);

        this.SetStatusActive(elementData.active);
    }

    #region Self Destruction or Flying Feature
    public virtual void startFlyingAway()
    {
    }
    
    /// <summary>
    /// The default removal finishes at once; subclasses that animate their destruction call this
    /// base later to tell the grid the element is gone.
    /// </summary>
    public virtual void startDestroying()
    {
        this.onFinishDestroying();
    }

    protected virtual void onFinishDestroying()
    {
        this.gridView.CompleteElementRemove(this);
    }
    #endregion


    /// <summary>
    /// Subclasses update their visuals first and then call this, because it reports the element's
    /// action complete to the grid.
    /// </summary>
    public virtual void onChanged(ElementData elementData)
    {
        UpdateLocation();
        this.gridView.SetElementActionComplete(this.Token);
    }

    public void SetTarget(Token targetToken)
    {
        this.targetElementToken = targetToken;
    }

    public void UpdateLocation()
    {
        ElementPhysicalLocation newLocation = this.gridView.GetLocation(this.Holder);
        this.UpdatePhysicalLocation(newLocation);
    }

    public void UpdateLocation(CellHolder newHolder)
    {
        this.Holder = newHolder;
        this.UpdateLocation();
    }

    public void UpdatePhysicalLocation(ElementPhysicalLocation location)
    {
        if (location == ElementPhysicalLocation.GROUND)
        {
            this.showShadow();
        }
        else if (location == ElementPhysicalLocation.AIR)
        {
            this.hideShadow();
        }
    }

    private void showShadow()
    {
    }

    private void hideShadow()
    {
    }

    protected virtual void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        if (!isWaterTrack)
        {
            this.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
        }
    }

    protected virtual void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    {
        if (!isWaterTrack)
            sequence.Append(this.transform.DOPunchPosition(ViewConstant.JUMP_PUNCH, ViewConstant.JUMP_DURATION).SetEase(Ease.InBack));
    }

    protected virtual void OnCompleteMoving()
    {
        this.UpdateLocation();
        this.gridView.SetElementActionComplete(this.Token);
    }

    /// <summary>
    /// Builds one paused sequence from route, hop by hop, then plays it. Holder is set to each hop
    /// while the sequence is being built, so it already holds the last route entry before any
    /// motion is shown.
    /// </summary>
    public void startMoving(bool isWaterTrack = false)
    {
        var sequence = DOTween.Sequence().Pause();
        {
            this.OnBeginMoving(sequence, isWaterTrack);
            bool isComplete = false;

            var srcPosition = this.transform.position;
            var dstPosition = srcPosition;
            var hops = this.route.Count;
            for (int i = 0; i < hops; i++)
            {
                this.Holder = this.route[i];
                // An Undefined entry marks a break in the path. The next defined hop is shown as a
                // shrink, a quick move and a regrow instead of a slide, and srcPosition stays at
                // the last defined position.
                if (this.Holder.Equals(CellHolder.Undefined))
                {
                    isComplete = true;
                    continue;
                }

                dstPosition = this.gridView.convertToPosition(this.Holder);

                var duration = this.gridView.TransformMoveDuration(ViewConstant.ELEMENT_MOVING_ANIMATION_DURATION, srcPosition, dstPosition);
                if (isComplete)
                {
                    isComplete = false;

                    var initScale = this.transform.localScale;
                    // For a hop duration of 0.4 s: shrink takes 0.1 s, the move takes (0.4 - 0.1)
                    // / 10 = 0.03 s, and the regrow uses the remaining 0.27 s.
                    float appearTime = duration / 4f;
                    sequence.Append(this.transform.DOScale(0f, appearTime));
                    float moveTime = (duration - appearTime) / 10f;
                    sequence.Append(this.transform.DOMove(dstPosition, moveTime));
                    sequence.Append(this.transform.DOScale(initScale, duration - appearTime - moveTime));
                }
                else
                {
                    if (isWaterTrack)
                    {
                        // Water hops take twice as long with a linear ease; other hops use InQuad,
                        // which starts slowly and speeds up.
                        duration *= 2;
                        sequence.Append(this.transform.DOMove(dstPosition, duration));
                    }
                    else
                    {
                        sequence.Append(this.transform.DOMove(dstPosition, duration).SetEase(Ease.InQuad));
                    }
                }

                srcPosition = dstPosition;
            }

            this.route.Clear();
            this.route = null;

            // The landing punch runs only after every hop. OnCompleteMoving comes after it,
            // updating the physical location and reporting completion to the grid.
            this.OnEndMovingJump(sequence, isWaterTrack);
            sequence.AppendCallback(this.OnCompleteMoving);
            sequence.Play();
        }
    }

    /// <summary>
    /// Reports the action complete as soon as the flight starts, not when it lands; the callback at
    /// the end of the flight is what deletes the element from the grid.
    /// </summary>
    public virtual void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        this.StartCoroutine(FlyToObjectAfterBeingCollected(this.gameObject, goalView, goalData, bezierType: BezierType.CUBIC, callBack: () => {
            this.gridView.DeleteElement(this);
        }));
        this.gridView.SetElementActionComplete(this.Token);
    }

    /// <summary>
    /// Moves gFlying along a Bezier curve to goalView, one step per frame. At the end it lets the
    /// goal animate the taking, restores the old parent, sets every child image to white and runs
    /// callBack.
    /// </summary>
    protected IEnumerator FlyToObjectAfterBeingCollected(GameObject gFlying, GoalAbstractView goalView, GoalData? goalData = null, BezierType bezierType = BezierType.QUADRATIC, float duration = 0.0f, TweenCallback callBack = null)
    {
        var prevParent = gFlying.transform.parent;
        // Reparenting to the goal's grandparent and moving to the last sibling draws the flying
        // object over the other children of that parent while it travels.
        gFlying.transform.SetParent(goalView.transform.parent.parent);

        gFlying.transform.SetAsLastSibling();
        var imageList = gFlying.transform.GetComponentsInChildren<Image>();

        bool targetIsHunter = goalView is HunterView;
        if (targetIsHunter)
        {
            bezierType = BezierType.QUADRATIC;
        }
        // A duration of 0 means the default for the curve type is used, chosen after a hunter
        // target has already forced QUADRATIC.
        if (duration == 0.0f)
        {
            duration = bezierType == BezierType.CUBIC ? ViewConstant.ELEMENT_FLY_TO_GOAL_CUBIC_DURATION : ViewConstant.ELEMENT_FLY_TO_GOAL_DURATION;
        }

        Vector3 offset = Vector3.zero;
        if (goalView.GetGoalViewType() == GoalType.GrannyGoal)
        {
            offset = new Vector3(0, 0.7f);
        }

        var startPos = gFlying.transform.position;
        var endPos = goalView.transform.position;
        // The cubic control points sit 70/30 and 30/70 of the way across in x, six units below the
        // start and six above the end, which gives an S-shaped arc. The granny offset moves only
        // the control points, never the ends.
        var controlPos1 = new Vector3(startPos.x * 0.7f + endPos.x * 0.3f, startPos.y - 6.0f) + offset;
        var controlPos2 = new Vector3(startPos.x * 0.3f + endPos.x * 0.7f, endPos.y + 6.0f) + offset;

        // Control points are built from endPos before the hunter adjustment below, so only the
        // final point is raised by 2.
        var controlPos = new Vector3(startPos.x * 0.5f + endPos.x * 0.5f, endPos.y + 6.0f) + offset;
        var controlPos11 = new Vector3(-startPos.x, startPos.y) + offset;
        var controlPos12 = new Vector3(startPos.x, startPos.y - (startPos.y - endPos.y) / 2) + offset;
        var controlPos13 = new Vector3(-startPos.x, endPos.y + (startPos.y - endPos.y) / 4) + offset;

        if (targetIsHunter)
        {
            //end point to hunter is fixed
            endPos += Vector3.up * 2f;
        }

        if (bezierType == BezierType.FIREFLY)
        {
            startPos += Vector3.up * 0.3f;
            gFlying.transform.localScale = Vector3.one * 0.5f;
        }

        float t = 0.0f;
        float startedTime = Time.time;
        while (true)
        {
            // t is the elapsed time divided by duration, clamped to 1. CUBIC and FIREFLY reshape
            // it with the sine ease, which still maps 1 to 1, so the loop ends after duration
            // seconds.
            t = (Time.time - startedTime) / duration;
            if (t > 1.0f)
                t = 1.0f;

            switch (bezierType)
            {
                case BezierType.QUADRATIC:
                    t = System.Math.Min(t, 1f);
                    gFlying.transform.position = Utils.CalculateQuadraticBezierPoint(startPos, controlPos, endPos, t);
                    break;
                case BezierType.CUBIC:
                    t = GetSineInOut(t);
                    gFlying.transform.position = Utils.CalculateCubicBezierPoint(startPos, controlPos1, controlPos2, endPos, t);
                    break;
                case BezierType.HIGHER_ORDER:
                    gFlying.transform.position = Utils.CalculateHigherOrderBezierPoint(new Vector3[] { startPos, controlPos11, controlPos12, controlPos13, endPos }, t);
                    break;
                case BezierType.FIREFLY:
                    t = GetSineInOut(t);
                    var lineVector = endPos - startPos;
                    // lineVertical is the path vector turned a quarter turn. The two control
                    // points therefore sit half a path length on opposite sides of the midpoint,
                    // and the firefly swerves one way and then the other.
                    var lineVertical = new Vector3(lineVector.y, -lineVector.x);
                    var middlePoint = (startPos + endPos) * 0.5f;
                    gFlying.transform.position = Utils.CalculateCubicBezierPoint(startPos, middlePoint + lineVertical * 0.5f, middlePoint - lineVertical * 0.5f, endPos, t);
                    break;
            }

            if (bezierType != BezierType.FIREFLY)
            {
                gFlying.transform.localScale = Vector3.one * CalculateScale(t);
            }

            if (t >= 1.0f)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        goalView.AnimateTaking(goalData);
        gFlying.transform.SetParent(prevParent);

        foreach (var i in imageList)
        {
            i.color = Color.white;
        }

        if (callBack != null)
        {
            callBack.Invoke();
        }
    }

    /// <summary>
    /// Grows and then shrinks during the flight: 1 at t = 0, a peak of about 1.17 at t = 1/3, and
    /// 0.5 at t = 1.
    /// </summary>
    protected float CalculateScale(float t)
    {
        return 1 - 1.5f * t * t + t;
    }

    protected float CalculateTransparency(float t)
    {
        return Mathf.Min(1.0f, 5.0f - 5.0f * t);
    }

    /// <summary>
    /// Both halves equal (1 - cos(pi t)) / 2, a sine ease-in-out; for example, t = 0.25 gives about
    /// 0.146 and t = 0.5 gives 0.5.
    /// </summary>
    protected float GetSineInOut(float t)
    {
        if (t <= 0.5f)
        {
            return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
        }
        else
        {
            return (Mathf.Sin((t - 0.5f) * Mathf.PI) * 0.5f + 0.5f);
        }
    }
    #endregion

    #region Aesthetical Tweens
    public bool HasHintPlaying()
    {
        return this.hintTween != null
                    && this.hintTween.IsActive()
                    && this.hasHintPlaying;
    }

    /// <summary>
    /// Returns a paused tween for the caller to play, or null when a hint is playing or the element
    /// cannot be swapped. With a total time of 0.55 s, the inward squash takes 0.1 s and the
    /// wobbling return takes 0.45 s.
    /// </summary>
    public Tween CreateTouchTween()
    {
        Tween output = null;

        if (!this.HasHintPlaying() && this.isSwappable)
        {
            float animationTime = ViewConstant.ELEMENT_TOUCHED_ANIMATION_DURATION;
            float backwardTime = animationTime / 5.5f;
            float forwardTime = animationTime - backwardTime;
    
            output = DOTween.Sequence().Pause()
                    .Append(this.transform.DOPunchScale(-0.6f * Vector2.one, backwardTime, 1, 0.0f))
                    .Append(this.transform.DOPunchScale(+0.1f * Vector2.one, forwardTime, 7, 1.0f))
                    .SetAutoKill();
        }

        return output;
    }



    /// <summary>
    /// Overwrites any previous hintTween reference; joining it into jointSequence lets several
    /// elements pulse together under one sequence.
    /// </summary>
    public Tween CreateHintTween(Sequence jointSequence)
    {
        this.hintTween = this.transform.DOPunchScale(ViewConstant.ELEMENT_SCALE_PUNCH, ViewConstant.SWAP_HINT_DURATION, 1, 1f)
                                .SetLoops(ViewConstant.SWAP_HINT_LOOPS)
                                .OnUpdate(this.OnHintUpdate)
                                .OnComplete(this.OnHintComplete)
                                .OnKill(this.OnHintKill);
        if (jointSequence != null)
            jointSequence.Join(this.hintTween);

        return hintTween;
    }

    #endregion

    #region Hint Tween Callback
    void OnHintUpdate()
    {
        // On the first update the flag is set and the grid's touch tween is killed, so the hint
        // does not overlap a running touch squash.
        if (!this.hasHintPlaying)
        {
            this.hasHintPlaying = true;
            this.gridView.KillElementTouchTween();
        }
    }
    void OnHintKill()
    {
        this.OnHintComplete();

        this.hintTween = null;
    }
    void OnHintComplete()
    {
        this.hasHintPlaying = false;
    }
    #endregion

    #region Input Touch Handlers
    /// <summary>
    /// Only elements on the TOP layer with a defined cell accept touches; the test is whether
    /// touchPosition falls inside touchBounds centered on the element.
    /// </summary>
    public bool TakeTouch(Vector3 touchPosition)
    {
        bool isTakingTouch = false;

        if (this.Holder.layer == ElementLayer.TOP)
        {
            if (this.Holder.rc !=CellRC.Undefined)
            {
                var elementBounds = this.transform.position;
                var rtForm = GetComponent<RectTransform>();
                if (rtForm != null)
                {
                    //some elements have a pivot other than the center, so compensate for it
                    var pivot = rtForm.pivot - Vector2.one / 2;
                    // pivot is normalized, yet the shift is applied in world units: a
                    // bottom-center pivot (0.5, 0) gives (0, -0.5), which raises the center by
                    // 0.5.
                    elementBounds.x -= pivot.x;
                    elementBounds.y -= pivot.y;
                }
                elementBounds.z = touchPosition.z;
                this.touchBounds.center = elementBounds;
                isTakingTouch = this.touchBounds.Contains(touchPosition);
            }
        }
      
        return isTakingTouch;
    }
    #endregion


    public virtual void OnSelectedSpecial()
    {
    }

    public virtual void OnSwapRefusedSpecial()
    {
    }

    public virtual void OnBeforeSpread()
    {
    }

    public virtual bool Remove()
    {
        return false;
    }

    #region Status Indicator
    public void SetStatusActive(bool value = true)
    {
    }

    private void CreateStatusImage()
    {
    }
    #endregion
}
