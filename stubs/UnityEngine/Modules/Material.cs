// Stand-in for Unity's UnityEngine.Material: a blank asset (nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
	}
}
