// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset (read by Resources from a JSON file); Awake and OnEnable run when it is made.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// Calls the asset's own Awake and OnEnable, as Unity does when it creates or loads one.
		internal void Created()
		{
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				for (System.Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
				{
					System.Reflection.MethodInfo method = t.GetMethod(message,
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly,
						null, System.Type.EmptyTypes, null);
					if (method != null)
					{
						try
						{
							method.Invoke(this, null);
						}
						catch (System.Reflection.TargetInvocationException e)
						{
							Debug.LogException(e.InnerException ?? e);
						}
						break;
					}
				}
			}
		}
	}
}
