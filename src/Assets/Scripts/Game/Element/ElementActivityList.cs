/*
 * Pools ElementActivity groups and runs the grid-complete command when an activity finishes.
 * Create hands out a group whose completion triggers that command, and CollectEmpty returns
 * emptied groups to the pool. Complete removes an element from the first in-use group holding it;
 * an element in no group, other than an ElementSpawn, triggers the command directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed class ElementActivityList : MatchGameCommand {

	public ElementActivityList() : base(){
		// Five groups are prebuilt; Create makes more when the pool runs dry.
		for (int i = 0; i < 5; ++i ) {
			ElementActivity activity = new ElementActivity (this);
			activityPool.Enqueue (activity);
		}
	}

	Queue<ElementActivity> activityPool = new Queue<ElementActivity>();
	HashSet<ElementActivity> activitiesInUse = new HashSet<ElementActivity>();

	[Inject]
	public GridCompleteCommand gridCompleteCommand{ get; set; }

	public ElementActivity Create(string activityName = null)
	{
		ElementActivity activity;
		if (activityPool.Count > 0) { activity = activityPool.Dequeue(); }
		else { activity = new ElementActivity (this); }
		activity.SetName (activityName);
		// Every handed-out group reports completion to the grid-complete command, whatever its
		// name.
		activity.OnComplete (a => {
			OnActivityComplete ();
		});

		activitiesInUse.Add (activity);
		return activity;
	}

	public void CollectEmpty(ElementActivity activity)
	{
		// A group goes back to the pool only if it is empty and was still marked in use, so it
		// can't be enqueued twice.
		if (activity != null && activity.IsEmpty() && activitiesInUse.Contains(activity) && activitiesInUse.Remove(activity))
        {
            activityPool.Enqueue (activity);
		}
	}

	public void Complete(IElement element)
	{
		StartCoroutine (CoroutineComplete (element));
	}

	IEnumerator CoroutineComplete(IElement element)
	{
		bool activityIsFound = false;
		// ElementAt on the HashSet walks from the start on each index; the loop stops after the
		// first group that held the element.
		for (int i = 0; i < activitiesInUse.Count(); ++i) {
			ElementActivity activity = activitiesInUse.ElementAt (i);
			if (activity != null && activity.Remove (element)) {
				activityIsFound = true;
				// Remove has already fired the group's completion callback by the time the group
				// is collected here.
				if (activity.IsEmpty ()) {
					CollectEmpty (activity);
				}

				break;
			}
		}

        // ElementSpawn elements outside any group don't trigger the grid-complete command.
        if (!activityIsFound && (!(element is ElementSpawn)))
        {
			OnActivityComplete ();
		}

		yield return null;
	}

	void OnActivityComplete()
	{
		gridCompleteCommand.Execute ();
	}

	public int GetActivityCount()
	{
		return activitiesInUse.Count ();
	}

	public void DebugLogContent()
	{
	}

	public void AssertNoActivity(IElement element)
	{
	}
}
