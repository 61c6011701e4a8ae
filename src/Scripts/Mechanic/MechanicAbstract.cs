/*
 * Base for game mechanics. Each mechanic registers itself with the grid after injection and keeps
 * a retain flag, and subclasses hook into onRetain and onRelease.
 */
using System;
using System.Linq;

public abstract class MechanicAbstract : MechanicInterface
{
	public MechanicAbstract ()	{
		this.Retain = false;
	}

	[Inject]
	public Grid grid { get; set; }

	[Inject]
	public ViewInterface viewInterface { get; set; }

	public bool Retain { get; private set; }

	[PostConstruct]
	public virtual void init () {
		grid.AddMechanic(this);
	}

	/// <summary>
	/// The flag takes onRetain's result and is set only when the mechanic is not already retained.
	/// release calls onRelease only on a retained mechanic.
	/// </summary>
	public void retain () {
		if(!Retain) {
			Retain = onRetain();
		}
	}

	protected virtual bool onRetain() {
		return true;
	}

	public void release () {
		if(Retain) {
			Retain = false;
			onRelease();
		}
	}

	protected virtual void onRelease()
	{
	}

	public abstract void reset();

	/// <summary>
	/// Asks the grid for one replaceable element and returns null if there is none.
	/// </summary>
	protected IElement findReplaceElement()	{
		ElementList replaceableElements = this.grid.findReplaceableElements(1);
		return replaceableElements.Count <= 0 ? null :  replaceableElements.ElementAt(0);
	}
}
