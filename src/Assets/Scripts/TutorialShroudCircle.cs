/*
 * Tutorial overlay with a movable circle. On Start it places its arrow 2.8 units above the main
 * camera's position, and SetCirclePosition moves the circle in world space.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialShroudCircle : MonoBehaviour {
    public TutorialArrow tutorialArrow;
    public GameObject gCircle;
    public Vector2 center = Vector2.zero;
    public float visibleDistance = 1f;

    Camera mainCamera;

    /// <summary>
    /// The camera is cached in Awake so Start can use it.
    /// </summary>
    void Awake() {
        mainCamera = Camera.main;
    }

	void Start()
	{
        tutorialArrow.SetOriginalPos(new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y + 2.8f));
    }

    public void SetCirclePosition(Vector2 center) {
        gCircle.transform.position = center;
    }
}
