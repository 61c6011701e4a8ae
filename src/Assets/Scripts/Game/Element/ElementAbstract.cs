/*
 * Base for every grid element. It holds the element's cell position, a clearing state and an
 * active flag, and turns hits into clears that report to the grid, the level goal and the view. A
 * hit enters through hit, which calls the overridable onHit. When nothing handles the hit, the
 * element is marked inactive at once and the sender is told through onHitComplete. Clearing sets
 * the CLEARING state, and when the element is later marked inactive, that state makes it remove
 * and delete itself from the grid. onInstantiated resets per-instance state and runs after
 * injection through onPostConstruct.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using System;

public abstract class ElementAbstract :IElement{

#region members
    /// <summary>
    /// Default size shared by all instances; a static member can't be overridden, so subclasses
    /// change the size by overriding the virtual Size instead.
    /// </summary>
    public static readonly ElementSize size = ElementSize.One;



    [Inject] public Grid grid { get; set; }

	public virtual IPool elementPool { get; set; }

	[Inject]
	public ElementActivityList elementActivityList{ get; set; }

	[Inject]
    public ScoreMeter scoreMeter { get; set; }

	[Inject]
	public ViewInterface viewInterface { get; set; }

    public TutorialType tutorialType { get; set; }

    /// <summary>
    /// Set when hit passes a sender to onHit, and kept when onHit handles it; a later hit that ends
    /// unprocessed, such as hit(this), then calls that stored sender's onHitComplete and clears it.
    /// </summary>
    private object hitSender;

    private Token token;
    public Token Token { get { return token; } }
    public virtual ElementSize Size { get { return size; } }

    /// <summary>
    /// lastHolder keeps the most recent valid cell, so it stays readable after holder is reset to
    /// Undefined.
    /// </summary>
    private CellHolder lastHolder;
    private CellHolder holder;
    public CellRC RC { get { return holder.rc; } }
    public ElementLayer Layer { get { return holder.layer; } }
    public virtual ElementLayer LayerDefault { get { return ElementLayer.TOP; } }
    public CellHolder LastHolder { get { return lastHolder; } }
    public CellHolder Holder { get { return holder; } }
    // Keep readonly
    private readonly ElementType type;
    public ElementType Type { get { return type; } }
    /// <summary>
    /// Goal key for this element; the base uses only the type, while colorable subclasses add their
    /// color.
    /// </summary>
    public virtual GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(type); } }
    /// <summary>
    /// True from SetElementActive until SetActionComplete; toElementData copies it into the view
    /// snapshot.
    /// </summary>
    bool statusIsActive;

	/// <summary>
	/// UTC time of the most recent change from active to inactive.
	/// </summary>
	public DateTime Inactivated { get; private set; }

    #endregion

    public ElementAbstract(ElementType type)
    {
        this.type = type;
    }

    /// <summary>
    /// Runs after injection, so the reset in onInstantiated can rely on injected members.
    /// </summary>
    [PostConstruct]
    public void onPostConstruct() {
        onInstantiated();
    }

    public virtual void onInstantiated()
    {
        // A new token on each instantiation; the view addresses this element by it.
        this.token = Token.create();
        this.holder = lastHolder = CellHolder.Undefined;
        hitSender = null;
        statusIsActive = false;
        hasActivity = false;
    }

    public virtual ElementData toElementData() {

        // Only an element on the TOP layer that also implements IElementMovable is reported as
        // swappable.
        return new ElementData { token = this.Token, type = this.Type, size = this.Size, rc = this.RC,
            layer = this.Layer,
            isSwappable = this.Layer == ElementLayer.TOP && this is IElementMovable,
            active = statusIsActive
        };
    }

	/// <summary>
	/// A valid holder sets both holder and lastHolder. An invalid one while placed moves the old
	/// cell into lastHolder and leaves holder Undefined. An invalid one while already Undefined
	/// changes nothing. Returns whether the new holder was valid.
	/// </summary>
	public virtual bool SetCellHolder(CellHolder newCellHolder)
	{
        bool holderIsValid = newCellHolder.IsValid();

		if (holderIsValid) {
			holder = lastHolder = newCellHolder;
		} else if (holder.IsValid()) {
			lastHolder = holder;
			holder = CellHolder.Undefined;
		}

		return holderIsValid;
	}

    public virtual bool IsShuffling { get { return true; } }

    #region element state
    private EState state;
    public virtual void clear(bool visible = true)
    {
		// SetState returns false when the element is already CLEARING, so a repeated clear does
		// nothing until ResetState runs.
		if (SetState(EState.CLEARING)) {
            if (Layer == ElementLayer.TOP)
            {
                // A top-layer element passes a hit to the SUBSTATE layer of its own cell, with
                // itself as sender.
                grid.HitCell(new CellHolder(RC, ElementLayer.SUBSTATE), this);
            }

            // The goal is measured with the inverse of visible; its result goes to the view only
            // for a visible clear.
            GoalData? result = HDGlobal.LevelConfig.Objective
                .MeasureGoal(GoalDescriptor, !visible);

            if (visible) { viewInterface.ClearElement(Token, result); }
        }
    }

    /// <summary>
    /// Marks the element inactive first, which can remove and delete it from the grid, then returns
    /// it to its pool.
    /// </summary>
    public virtual void OnRemoveComplete()
    {
        SetActionComplete();
        ReturnInstance();
    }

    protected virtual void onHitComplete(IElement receiver) { }

    void ReturnInstance()
    {
        // Elements created without a pool are not returned anywhere.
        if (elementPool != null) { elementPool.ReturnInstance(this); }

    }

    public void hit(object sender)
    {
        bool isProcessed = false;
        // A self-hit skips onHit and goes straight to completion.
        if (sender == null || sender != this)
        {
            hitSender = sender;
            isProcessed = onHit(sender);
        }

        // Unhandled hits complete now; a handled hit leaves the element active until something
        // later completes it.
        if (!isProcessed)
        {
            SetActionComplete();

            if (hitSender is ElementAbstract)
            {
                (hitSender as ElementAbstract).onHitComplete(this);
            }

            hitSender = null;
        }
    }

    protected virtual bool onHit(object sender)
    {
        bool isProcessed = false;
        // Only boostable senders other than this element clear it here; subclasses add their own
        // cases.
        if (sender is IBoostable && sender != this)
        {
            clear();
            isProcessed = true;
        }

        return isProcessed;
    }

    public void Accept(ElementVisitorInterface elementVisitor)
    {
        if (elementVisitor != null) { elementVisitor.VisitElement(this); }
    }

    public void SetElementActive()
    {
        SetElementActiveTemp();
    }

    /// <summary>
    /// Does nothing when the flag already has the requested value, so repeated calls don't repeat
    /// grid notifications.
    /// </summary>
    void SetElementActiveTemp(bool value = true)
    {
        if (statusIsActive != value)
        {
            statusIsActive = value;
            if (statusIsActive)
            {
                grid.BeginActivity(this);
            }
            else
            {
				Inactivated = DateTime.UtcNow;
				// The CLEARING check must come before ResetState, which sets the state back to
				// NONE.
				bool didRemoveComplete = InState(EState.CLEARING);
				if (didRemoveComplete) {
					// Removal from the grid happens before EndActivity, and deletion after it.
					grid.RemoveElement(this);
				}

                ResetState();
				grid.EndActivity (this);
				if (didRemoveComplete) {
					grid.DeleteElement(this);
					didRemoveComplete = false;
				}

            }
        }
    }

    public bool IsActive()
    {
        return statusIsActive;
    }

    public bool IsPassive()
    {
        return !statusIsActive;
    }

    public void SetActionComplete()
    {
        SetElementActiveTemp(false);
    }

    void ResetState() {
        state = EState.NONE;
    }

    /// <summary>
    /// NONE is never set here, and setting the current state again returns false.
    /// </summary>
    bool SetState(EState value)
    {
        bool ret = value != EState.NONE && state != value;
        if (ret)
        {
            state = value;
        }

        return ret;
    }

    public bool InState(EState? anyState = null)
    {
        // With no argument, this is true for any state other than NONE.
        return state != EState.NONE && (!anyState.HasValue || anyState.Value == state);
    }

    /// <summary>
    /// Set by ElementActivity while the element belongs to one, which keeps it from joining a
    /// second.
    /// </summary>
    private bool hasActivity;
    public void SetActivity(bool value)
    {
        hasActivity = value;
    }

    public bool HasActivity()
    {
        return hasActivity;
    }
#endregion

    public virtual void CompleteChange() {
        // Pushes a fresh snapshot of the element to the view.
        viewInterface.onElementChanged(toElementData());
    }
}
