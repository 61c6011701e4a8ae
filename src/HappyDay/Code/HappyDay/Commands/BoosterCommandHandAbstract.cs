/// <summary>
/// Splits activate into two phases for hand boosters: activate stores booster, activator and a cell
/// from TransformActivatorCell, and if OnEnter agrees (by default only when an activator exists)
/// tells HandBoosterSubject the booster type and cell. The instance observes that subject, attached
/// in OnPostConstruct, and starts the subclass's OnExit coroutine when the subject reports EXIT for
/// the same booster type.
/// </summary>
public abstract class BoosterCommandHandAbstract : BoosterCommand, ObserverInterface {
	
	protected IBoostable booster;
	protected IElement activator;
	protected CellRC activatorCell;

	[Inject] public HandBoosterSubject handBoosterSubject { get; set; }

	public override void OnPostConstruct() {
		base.OnPostConstruct();
		handBoosterSubject.Attach(this);
	}

	virtual protected CellRC TransformActivatorCell(CellRC? rc = null) {
		return activator == null ? CellRC.Undefined : activator.RC;
	}

	/// <summary>
	/// Activate booster of required type.
	/// </summary>
	/// <param name="booster">Booster.</param>
	/// <param name="activator">Activator.</param>
	/// <param name="rc">Rc.</param>
	public override void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
	{
		this.booster = booster;
		this.activator = activator;
		this.activatorCell = TransformActivatorCell(rc);
		if (OnEnter()) {
			handBoosterSubject.SetBoosterType(booster.BoosterType, activatorCell);
		}
	}

	virtual protected bool OnEnter() {
		return activator != null;
	}

	protected abstract System.Collections.IEnumerator OnExit();

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == handBoosterSubject && handBoosterSubject.GetState() == HandBoosterSubject.State.EXIT && booster!=null && handBoosterSubject.GetBoosterType()==booster.BoosterType) {
			StartCoroutine(OnExit());
		}
	}

}
