/*
 * Tutorial overlay whose text states how many more stars are needed; Dismiss removes the whole
 * overlay object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialShroudBirdpedia : MonoBehaviour {
    public GameObject gHint;
    public TextMeshProUGUI txtDescription;

    public void SetText(int starAmount) {
        txtDescription.text = ("You just need " + starAmount + " more stars to free Rainbow Lorikeet and get a sweet reward!");
    }

    // Animation
    public void Dismiss() {
        Destroy(gameObject);
    }
}
