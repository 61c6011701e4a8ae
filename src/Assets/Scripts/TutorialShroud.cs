/*
 * Switches raycast blocking on two images to follow pointer state. A press, or entering while
 * pressed, lets events pass through them; a release or exit makes them block again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialShroud: MonoBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    , IPointerEnterHandler
    , IPointerExitHandler {
    public Image image1;
    public Image image2;

    private bool isPressing;

    public void OnPointerDown(PointerEventData eventData) {
        this.isPressing = true;

        image1.raycastTarget = false;
        image2.raycastTarget = false;
    }

    public void OnPointerUp(PointerEventData eventData) {
        this.isPressing = false;

        image1.raycastTarget = true;
        image2.raycastTarget = true;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (isPressing) {
            image1.raycastTarget = false;
            image2.raycastTarget = false;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Exit restores blocking even while the pointer is still pressed.
        image1.raycastTarget = true;
        image2.raycastTarget = true;
    }
}
