// Stand-in for Unity's UnityEngine.UI.Toggle: only what the game calls, plus the stand-in-only Press() that the start uses for a click.
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		// Listeners are added at run time, so a clone made by Instantiate starts with none (as in Unity).
		static readonly ConditionalWeakTable<Toggle, ToggleEvent> valueEvents = new ConditionalWeakTable<Toggle, ToggleEvent>();

		bool isOnValue;
		ToggleGroup groupValue;

		public ToggleEvent onValueChanged => valueEvents.GetValue(this, _ => new ToggleEvent());

		// Setting it fires onValueChanged when it changes; turning on turns the rest of its group off,
		// and the last one on in a group that does not allow switching off stays on.
		public bool isOn
		{
			get { return isOnValue; }
			set
			{
				if (isOnValue == value)
				{
					return;
				}
				ToggleGroup active = ActiveGroup();
				if (!value && active != null && !active.allowSwitchOff && !active.AnyOtherOn(this))
				{
					return;
				}
				isOnValue = value;
				if (value && active != null)
				{
					active.TurnOthersOff(this);
				}
				onValueChanged.Invoke(value);
			}
		}

		public ToggleGroup group
		{
			get { return groupValue; }
			set
			{
				groupValue = value;
				ToggleGroup active = ActiveGroup();
				if (isOnValue && active != null)
				{
					active.TurnOthersOff(this);
				}
			}
		}

		// Stand-in only: a click on the toggle; flips isOn when it is active, enabled and interactable.
		public void Press()
		{
			if (CanBePressed())
			{
				isOn = !isOn;
			}
		}

		// The group takes part only while it and this toggle are active and enabled (as Unity registers toggles on enable).
		ToggleGroup ActiveGroup()
		{
			if (groupValue == null || !groupValue.enabled || !groupValue.gameObject.activeInHierarchy)
			{
				return null;
			}
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return null;
			}
			return groupValue;
		}
	}
}
