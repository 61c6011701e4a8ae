// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: a UI graphic that keeps its text and font size (nothing is drawn).
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text = "";
		public float fontSize = 36f;

		public void SetText(string text)
		{
			this.text = text;
		}
	}
}
