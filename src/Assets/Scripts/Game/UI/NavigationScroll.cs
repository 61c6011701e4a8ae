using UnityEngine;
using UnityEngine.UI;

public class NavigationScroll : MonoBehaviour
{
    public ScrollRect myScrollRect;

    // Start is called before the first frame update
    void Start()
    {
        // Normalized position 0 is the bottom, so the list opens scrolled to its end.
        myScrollRect.verticalNormalizedPosition = 0f;
    }
}
