// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: only what the game calls (enabled); no layout is computed.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : MonoBehaviour
	{
	}
}
