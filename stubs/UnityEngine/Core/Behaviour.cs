// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		// Disabling calls OnDisable, enabling OnEnable (on a living, active MonoBehaviour).
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag)
				{
					return;
				}
				enabledFlag = value;
				if (this is MonoBehaviour behaviour)
				{
					Life.OnEnabledChanged(behaviour);
				}
			}
		}

		public bool isActiveAndEnabled => enabledFlag && gameObjectRef.activeInHierarchy;
	}
}
