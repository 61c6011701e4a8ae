/*
 * Base class for observable subjects. Observers register with Attach and leave with Detach, and
 * subclasses call Notify to pass themselves to each observer's Update in attach order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class ObservationSubject : ObservationSubjectInterface
{
    private List<ObserverInterface> observerList;

	public ObservationSubject()
	{
        observerList = new List<ObserverInterface>();
	}

	public void Attach(ObserverInterface observer)
	{
        // Null and already attached observers are ignored, so each observer is updated once per
        // Notify.
        if ((observer != null) && (observerList.Contains(observer) == false))
        {
            observerList.Add(observer);
        }
	}

	public void Detach(ObserverInterface observer)
	{
        if ((observer != null) && (observerList.Contains(observer) == true))
        {
            observerList.Remove(observer);
        }
	}

	protected void Notify()
	{
        int count = observerList.Count();

		for(int i = 0; i < count; i++)
		{
            ObserverInterface observer = observerList.ElementAt(i);
            if (observer != null)
            {
                observer.Update(this);
            }
		}
	}
}
