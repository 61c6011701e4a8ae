// The editor's wiring of a button or toggle: the object and the method that a press on it calls. A component with fields,
// so that a popup's clone keeps it, pointed at the clone's own view. The start's click presses through it.
using UnityEngine;
using UnityEngine.UI;

public class Wiring : MonoBehaviour
{
	public Component target;
	public string method;

	// Wires the button on the object (a Button is added where it has no Selectable) to the target's method.
	public static void Wire(GameObject button, Component target, string method)
	{
		if (button.GetComponent<Selectable>() == null)
		{
			button.AddComponent<Button>();
		}
		Wiring wiring = button.AddComponent<Wiring>();
		wiring.target = target;
		wiring.method = method;
	}
}
