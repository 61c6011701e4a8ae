// Stand-in for Unity's UnityEngine.UI.InputField: only what the game calls (the text, set by the start or a test).
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text = "";
	}
}
