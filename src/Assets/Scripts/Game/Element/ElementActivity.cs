/*
 * A named group of elements with a callback that fires when the group's last member is removed.
 * Each element joins at most one group, enforced through the element's own activity flag.
 */
using UnityEngine;
using System.Linq;
using System;

public sealed class ElementActivity{

	private ElementActivityList activityList;
	private string name;
	private Action<ElementActivity> onComplete;

	public ElementActivity(ElementActivityList parent)
	{
		activityList = parent;
	}

	public void SetName(string value) {
		name = value;
	}

	public string GetName()
	{
		return name;
	}

	public void Reset()
	{
		onComplete = null;
		elementList.Clear ();
	}

	public void DebugLogContent()
	{
	}

    private ElementList elementList = new ElementList(10);
    public void Add(IElement element)
    {
        // Rejects null, duplicates and elements already flagged as members of any group.
        if (element != null && !Contains(element) && !element.HasActivity())
        {
            elementList.Add(element);
            element.SetActivity(true);
        }
    }

    public bool IsEmpty()
	{
        return elementList.Count() == 0;
    }

	public bool Remove(IElement element)
	{
		// The flag is cleared only if the element was really in the list.
		bool ret = element != null && elementList.Remove (element);
		if (ret) {
			element.SetActivity(false);

			// The callback fires on the removal that empties the list, not on an Add or Reset.
			if (onComplete != null && IsEmpty())
            {
                onComplete(this);
            }
		}

		return ret;
	}

	public bool Contains(IElement element)
	{
		return element != null && elementList.Contains (element);
	}

	public void OnComplete(Action<ElementActivity> action)
	{
		onComplete = action;
	}
}
