/*
 * Tutorial overlay with an arrow and text reporting how many stars have been earned; OnDismissed
 * destroys it.
 */
using TMPro;
using UnityEngine;

public class TutorialShroudBirdpediaIcon : MonoBehaviour {
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;

    public void OnDismissed() {
        Destroy(gameObject);
    }

    public void SetText(int starAmount) {
        txtDescription.text = ("Nice work on getting " + starAmount + " stars, you're on your way to rescue the first bird. Check out the Birdipedia to see your progress!");
    }
}
