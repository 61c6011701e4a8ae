/*
 * Keeps the spider elements on the board and works with spider planks. It takes planks from the
 * element pool and gives each a starting charge. When the mechanic is released, it asks each
 * spider to try to move. It also picks a free plank next to a given cell. For that search, a
 * single reused visitor is reset, the grid feeds it the elements next to the cell, and one of the
 * highest-charge candidates is chosen at random.
 */
using strange.extensions.pool.api;
using System.Collections.Generic;
using UnityEngine;

public sealed class MechanicSpider : MechanicElementAbstract
{

	private IPool spiderPlankPool;
	private SpiderPlankVisitor spiderPlankVisitor;

	public MechanicSpider () : base (ElementType.SPIDER)
	{
		spiderPlankVisitor = new SpiderPlankVisitor ();
	}

	public override void init ()
	{
		base.init ();
		// The pool is looked up here rather than in the constructor, so CreateSpiderPlank returns
		// null if called before init or if no plank pool exists.
		spiderPlankPool = this.elementCreator.getElementPool (ElementType.SPIDER_PLANK);
	}

	public IElement CreateSpiderPlank (int charge = ElementSpiderPlank.MAX_CHARGE)
	{
		IElement element = null;
		if (spiderPlankPool != null) {
			element = spiderPlankPool.GetInstance () as IElement;
			if (element is IElementResistible) {
				(element as IElementResistible).initCharge (charge);
			}
		}
		return element;
	}

	protected override bool onRetain ()
	{
		// The mechanic is retained only while the base allows it and at least one spider element
		// exists.
		return base.onRetain () && Elements.Count > 0;
	}

	protected override void onRelease ()
	{
		base.onRelease ();
		for (int i = 0, count = Elements.Count; i < count; i++) {
			var spider = (Elements [i] as ElementSpider);
			if (spider != null) {
				spider.TryToMove ();
			}
		}
	}

	public ElementSpiderPlank FindPlankNextToCell (CellHolder cellHolder)
	{
		// The visitor is shared across calls, so it must be reset first or planks from an earlier
		// search would stay in the candidate list.
		spiderPlankVisitor.Reset ();
		grid.AcceptNextToCell (spiderPlankVisitor, cellHolder);
		return spiderPlankVisitor.Random ();
	}

	private sealed class SpiderPlankVisitor : ElementVisitorInterface
	{

		private List<ElementSpiderPlank> plankList;
		private int maxChargePlank;
		public SpiderPlankVisitor ()
		{
			plankList = new List<ElementSpiderPlank> (4);
		}

		public void Reset ()
		{
			plankList.Clear ();
			maxChargePlank = 0;
		}

		public ElementSpiderPlank Random ()
		{
			ElementSpiderPlank result = null;
			var count = plankList.Count;
			if (count > 0) {
				var index = UnityEngine.Random.Range (0, count);
				result = plankList [index];
			}
			return result;
		}

		void ElementVisitorInterface.VisitElement (IElement element)
		{
			var plank = (element as ElementSpiderPlank);
			// Only planks for which ContainsSpider(null) is false become candidates.
			if (plank != null && !plank.ContainsSpider (null)) {
				var charge = plank.GetCharge ();
				// A higher charge discards the candidates collected so far. For example, charges
				// 1, 3, 3 leave two planks with charge 3, and Random picks one of them. Because
				// the maximum starts at 0, charge-0 planks qualify only when no higher charge is
				// seen.
				if (charge > maxChargePlank) {
					Reset ();
					maxChargePlank = charge;
				}
				if (charge == maxChargePlank) {
					plankList.Add (plank);
				}
			}
		}
	}
}
