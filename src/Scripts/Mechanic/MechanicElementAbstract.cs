/*
 * Mechanic that owns the elements of a single type. init fetches that type's pool, and
 * createElement draws from it and records each instance in Elements. clear drops an element only
 * if canClear allows it, which by default means it is recorded.
 */
using System;
using System.Linq;
using strange.extensions.pool.api;

public abstract class MechanicElementAbstract : MechanicAbstract
{
	protected readonly ElementType elementType;
	private IPool elementPool;
	/// <summary>
	/// Live instances created here; Contains and canClear check membership, and a null element is
	/// never contained.
	/// </summary>
	protected ElementList Elements = new ElementList(10);

	public MechanicElementAbstract (ElementType elementType) {
		this.elementType = elementType;
	}

	[Inject]
	public ElementCreator elementCreator { get; set; }

	public override void init() {
		base.init ();
		this.elementPool = elementCreator.getElementPool(this.elementType);
	}

	public virtual IElement createElement()	{
		IElement element = null;
		// If the creator had no pool for the type, the result is null and nothing is recorded.
		if(this.elementPool != null) {
			element = this.elementPool.GetInstance() as IElement;
			if(element != null) {
				this.Elements.Add(element);
			}
		}
		return element;
	}

	/// <summary>
	/// The charge is applied only to resistible elements; others, and null, come back unchanged.
	/// </summary>
	public virtual IElement createElement(int charge) {
		IElement element = this.createElement();
		if(element is IElementResistible) {
			(element as IElementResistible).initCharge(charge);
		}
		return element;
	}

	public virtual bool canClear(IElement element) {
		return this.Contains(element);
	}
		
	public bool Contains (IElement element) {
		return element != null && this.Elements.Contains(element);
	}

	public virtual bool clear (IElement element) {
		bool result = false;
		if(this.canClear(element)) {
			result = this.Elements.Remove(element);
		}
		return result;
	}

	/// <summary>
	/// Forgets all tracked elements without touching the elements themselves.
	/// </summary>
	public override void reset()	{
		this.Elements.Clear();
	}
}
