/*
 * Bee element that matches only other bees, never shuffles and is governed by the injected honey
 * mechanic. When hit or removed, it leaves honey in the substate layer of its last cell.
 */
using strange.extensions.pool.api;
using UnityEngine;

public sealed class ElementBee : ElementMatchableAbstract, IElementMovable
{	
	public ElementBee() : base(ElementType.BEE) { }

	[Inject(ElementType.BEE)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicBeeHoney mechanic { get; set; }
	
	public override bool IsShuffling { get { return false; } }

	protected override bool isMatched(IElement pattern) {
		return pattern is ElementBee && base.isMatched(pattern);
	}

	/// <summary>
	/// Clearing is ignored unless the mechanic allows it for this bee.
	/// </summary>
	public override void clear (bool visible = true) {
		if(this.mechanic.canClear(this)) {
			base.clear(visible);
		}
	}

	/// <summary>
	/// Unregisters from the mechanic before the base removal runs, then leaves honey behind.
	/// </summary>
	public override void OnRemoveComplete () {
		this.mechanic.clear(this);
		base.OnRemoveComplete();
		this.spawnHoney();
	}

	protected override void onHitComplete (IElement receiver) {
		this.spawnHoney();
	}

	private void spawnHoney () {
		CellHolder beeHoneyCellHolder = new CellHolder(this.LastHolder.rc, ElementLayer.SUBSTATE);
		IElement currentElement = this.grid.getElement(beeHoneyCellHolder);
		// Honey is created only when that substate slot is empty, so repeated hits never stack
		// honey.
		if(currentElement == null) {
			currentElement = this.mechanic.spawnBeeHoney();
			this.grid.setElement(currentElement, beeHoneyCellHolder);
			viewInterface.onElementCreatingStart(currentElement.toElementData());
		}
	}
}
