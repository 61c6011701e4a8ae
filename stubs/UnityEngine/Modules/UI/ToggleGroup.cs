// Stand-in for Unity's UnityEngine.UI.ToggleGroup: keeps at most one of its active toggles on.
namespace UnityEngine.UI
{
	public class ToggleGroup : MonoBehaviour
	{
		// Set by the editor in Unity (default off): whether the last toggle on may be turned off.
		public bool allowSwitchOff;

		internal void TurnOthersOff(Toggle on)
		{
			foreach (Toggle toggle in Object.FindObjectsOfType(typeof(Toggle)))
			{
				if (toggle != on && toggle != null && toggle.group == this && toggle.enabled && toggle.gameObject.activeInHierarchy)
				{
					toggle.isOn = false;
				}
			}
		}

		internal bool AnyOtherOn(Toggle except)
		{
			foreach (Toggle toggle in Object.FindObjectsOfType(typeof(Toggle)))
			{
				if (toggle != except && toggle != null && toggle.group == this && toggle.enabled && toggle.gameObject.activeInHierarchy && toggle.isOn)
				{
					return true;
				}
			}
			return false;
		}
	}
}
