/*
 * Grows spreading grass into empty SUBSTATE cells. Each public Spread overload first checks that
 * at least one grass element exists. It also checks that the source (a single cell, or any of
 * several elements) holds spreading grass on the SUBSTATE layer. The private overload then places
 * new grass in each listed destination cell whose SUBSTATE slot is empty, and afterwards calls
 * CompleteChange on every grass element. New grass is made through createElement, which also
 * reports it to the level objective.
 */
using System.Linq;
using System.Collections.Generic;

public sealed class MechanicSpreadingGrass : MechanicElementAbstract
{
	public MechanicSpreadingGrass () : base (ElementType.SPREADING_GRASS)
	{

	}

	public override IElement createElement ()
	{
		ElementSpreadingGrass element = base.createElement () as ElementSpreadingGrass;
		if (element != null) {
			// Every grass element created through this mechanic is passed to the objective's goal
			// measuring as it is made.
			HDGlobal.LevelConfig.Objective.MeasureGoal (element.GoalDescriptor, true);
		}
		return element;
	}

	public void Spread (CellRC source, IEnumerable<IElement> destination)
	{
		// All conditions must hold. A destination collection with no items, or no grass anywhere,
		// means nothing spreads.
		if (grid.hasCell (source) && Elements.Count > 0 && destination != null && destination.Count () > 0 && grid.getElement (source, ElementLayer.SUBSTATE) is ElementSpreadingGrass) {
			Spread (destination);
		}
	}

	private void Spread (IEnumerable<IElement> destination)
	{
		if (destination != null && destination.Count () > 0) {
			foreach (var cell in destination) {
				if (cell != null && grid.hasCell (cell.RC)) {
					Spread (cell.RC);
				}
			}
			// CompleteChange runs only after every destination has been handled, and on all grass
			// elements, including those just placed.
			foreach (var spreadingGrass in Elements) {
				spreadingGrass.CompleteChange ();
			}
		}
	}

	public void Spread (IEnumerable<IElement> source, IEnumerable<IElement> destination)
	{
		if (source != null && source.Count () > 0 && Elements.Count > 0 && destination != null && destination.Count () > 0) {
			bool canSpread = false;
			foreach (var element in source) {
				if (element != null && grid.hasCell (element.RC) && grid.getElement (element.RC, ElementLayer.SUBSTATE) is ElementSpreadingGrass) {
					canSpread = true;
					break;
				}
			}
			if (canSpread) {
				Spread (destination);
			}
		}
	}

	private ElementSpreadingGrass Spread (CellRC rc)
	{
		ElementSpreadingGrass newElement = null;
		var cellHolder = new CellHolder (rc, ElementLayer.SUBSTATE);
		IElement element = grid.getElement (cellHolder);
		// An occupied SUBSTATE slot is left untouched and null is returned for that cell.
		if (element == null) {
			newElement = createElement () as ElementSpreadingGrass;
			if (newElement != null) {
				grid.setElement (newElement, cellHolder);
				viewInterface.onElementCreatingStart (newElement.toElementData ());
			}
		}
		return newElement;

	}
}
