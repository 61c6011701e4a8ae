/*
 * Tutorial overlay whose hint can be moved to a given world x while keeping its y and z; Dismiss
 * destroys it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialShroudQuest : MonoBehaviour
{
    public GameObject gHint;
    
    public void UpdateHintPosition (float x) {
        gHint.transform.position = new Vector3(x, gHint.transform.position.y, gHint.transform.position.z);
    }

    // Animation
    public void Dismiss() {
        Destroy(gameObject);
    }
}
