/*
 * Brush hand booster command. On entry it gathers passive top elements in rings at growing
 * distance from the activator cell and marks them active in one activity. On exit it hits the
 * rings one by one, spreading grass from the activator cell after each hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class HDBrushHandBoosterCommand : BoosterCommandHandAbstract
{
	const float INTERVAL = 0.14f;
	Queue<ElementList> elementRanges;

	/// <summary>
	/// An explicit rc is used as the activator cell unchanged; the base transform applies only when
	/// rc is absent.
	/// </summary>
	protected override CellRC TransformActivatorCell (CellRC? rc = null) {
		return !rc.HasValue ? base.TransformActivatorCell(rc) : rc.Value;
	}

	protected override bool OnEnter() {
		bool result = base.OnEnter();
		if(result) {
			ElementActivity activity = elementActivityList.Create("Brush Hand Booster");
			// Ring 0 holds only the activator when that activator is passive; otherwise ring 0
			// stays empty but is still queued.
			elementRanges = new Queue<ElementList>(11);
			// 1st range consists from the only element at the activator cell, if it possible
			int elementCount = 0;
			ElementList range = new ElementList(4);
			if(activator != null && activator.IsPassive()) {
				activator.SetElementActive();
				activity.Add(activator);
				range.Add(activator);
				elementCount++;
			}
			elementRanges.Enqueue(range);
			// Distance keeps growing while it is below either the row count or the column count,
			// so the reach covers the larger side. For example, 9 rows and 7 columns give
			// distances 1 to 8, which makes 9 queued rings with ring 0. Each step probes every
			// Grid.Directions offset scaled by the distance.
			for(int distance = 1; distance < grid.RowCount || distance < grid.ColumnCount; distance++) {
				range = new ElementList(4);
				foreach(Vector2 direction in Grid.Directions) {
					IElement element = grid.getTopElement((CellRC)((Vector2)activatorCell + direction * distance));
					if(element != null && element.IsPassive()) {
						element.SetElementActive();
						activity.Add(element);
						range.Add(element);
						elementCount++;
					}
				}
				elementRanges.Enqueue(range);
			}
			// The command goes ahead only if at least one element was activated; empty rings
			// remain queued.
			result = elementCount > 0;
		}
		return result;
	}

	protected override IEnumerator OnExit () {
		// Waits INTERVAL before the first ring and after each one, so the rings land 0.14 seconds
		// apart.
		if(elementRanges.Count > 0) {
			yield return new WaitForSeconds(INTERVAL);
			while(elementRanges.Count > 0) {
				ElementList elements = elementRanges.Dequeue();
				grid.HitActiveElements(elements, this.booster);
				grid.SpreadGrass(activatorCell, elements);
				yield return new WaitForSeconds(INTERVAL);
			}
		}
	}
}
