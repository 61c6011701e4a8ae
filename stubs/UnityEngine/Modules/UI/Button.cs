// Stand-in for Unity's UnityEngine.UI.Button: only what the game calls, plus the stand-in-only Press() that the start uses for a click.
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// Listeners are added at run time, so a clone made by Instantiate starts with none (as in Unity).
		static readonly ConditionalWeakTable<Button, ButtonClickedEvent> clickEvents = new ConditionalWeakTable<Button, ButtonClickedEvent>();

		public ButtonClickedEvent onClick => clickEvents.GetValue(this, _ => new ButtonClickedEvent());

		// Stand-in only: a click on the button; invokes onClick when it is active, enabled and interactable.
		public void Press()
		{
			if (CanBePressed())
			{
				onClick.Invoke();
			}
		}
	}
}
