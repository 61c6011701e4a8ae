/*
 * Only holds a TutorialArrow reference and has no behaviour of its own.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialShroudRect : MonoBehaviour
{
    public TutorialArrow tutorialArrow;
}
