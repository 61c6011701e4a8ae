/*
 * Tracks which hand booster is currently selected, with NONE meaning no selection, and tells the
 * view about each change.
 */
using UnityEngine;

public class HandBoosterSelection
{
	private BoosterType handBoosterType;
	public HandBoosterSelection () {
		this.handBoosterType = BoosterType.NONE;
	}
	[Inject]
	public ViewInterface viewInterface { get; set; }
	public BoosterType Value {
		get { return this.handBoosterType; }
		// A different value first deselects the old type in the view, then selects the new one.
		// NONE is never reported, and assigning the current value does nothing.
		set {
			if(this.handBoosterType != value) {
				if(!IsEmpty) {
					this.viewInterface.handBoosterSelected(this.handBoosterType, false);
				}
				this.handBoosterType = value;
				if(!IsEmpty) {
					this.viewInterface.handBoosterSelected(this.handBoosterType, true);
				}
			}
		}
	}

	public bool IsEmpty { get { return this.handBoosterType == BoosterType.NONE; } }

	public void clear () {
		this.Value = BoosterType.NONE;
	}
}
