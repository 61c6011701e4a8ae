/*
 * Tutorial overlay with an arrow whose hint can be lined up horizontally with the main camera;
 * OnDismissed destroys it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialShroudQuestIcon : MonoBehaviour {
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;

    public GameObject gHint;

    public void UpdateHintPositionToCameraPosition() {
        gHint.transform.position = new Vector3(Camera.main.transform.position.x, gHint.transform.position.y, gHint.transform.position.z);
    }

    // Animation
    public void OnDismissed() {
        Destroy(gameObject);
    }
}
