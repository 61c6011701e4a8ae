/*
 * Grid tutorial overlay driven by a TutorialView. It places up to holes.Length cut-out holes, the
 * hint box and the arrow, and moves the tutorial on when the shroud is released or its button is
 * clicked. Centres are collected with AddCenterInRect after ResetCenterInRect and applied by
 * UpdateHighlights. Hide parks the hint and arrow far away, deactivates the overlay, and calls
 * onFinish when the view has no tutorial left.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialShroudGrid : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] public Image image;
    Camera mainCamera;
    RectTransform canvasRectTransform;
    public GameObject gShroud;
    public GameObject gHint;
    public TutorialArrow tutorialArrow;
    public TextMeshProUGUI txtHint;
    public TextMeshProUGUI txtButton;
    [HideInInspector]
    public TutorialView tutorialView;
    private List<Vector2> centersInRect = new List <Vector2>(10);
    [SerializeField] private GameObject[] holes = new GameObject[10];

    void Awake() {
        mainCamera = Camera.main;
        // Expects the canvas RectTransform two levels up; its height converts canvas units to
        // world units below.
        canvasRectTransform = transform.parent.parent.GetComponent<RectTransform>();
    }

    void Start()
    {
        // Same GRID_SCALE / 1.05 factor as the hole size.
        gHint.transform.localScale = Vector3.one * ViewConstant.GRID_SCALE / 1.05f;
        tutorialArrow.transform.localScale = Vector3.one * ViewConstant.GRID_SCALE / 1.05f;
    }

    public void OnPointerDown (PointerEventData eventData) {
        
    }

    public void OnPointerUp (PointerEventData eventData) {
        // The shroud stops taking pointer events after the first release, then the view hides and
        // reshows the tutorial.
        image.raycastTarget = false;
        tutorialView.hideTutorial();
        tutorialView.showTutorial();
    }

    public void ButtonClicked() {
        TutorialData currentTutorialData = tutorialView.getCurrentTutorialData();
        // Only a step whose button reads "NEXT" moves on; any other label, or no current step,
        // resets the data and hides the overlay.
        if(currentTutorialData != null && currentTutorialData.txtButton == "NEXT") {
            tutorialView.hideTutorial();
            tutorialView.showTutorial();
        } else {
            tutorialView.resetData();
            Hide();
        }
    }

    /// <summary>
    /// Stored as local positions, applied to the holes in the order added.
    /// </summary>
    public void AddCenterInRect(Vector2 vector2) {
        centersInRect.Add(vector2);
    }

    public void ResetCenterInRect() {
        centersInRect.Clear();
    }

    /// <summary>
    /// Activates one hole per stored centre and turns off the rest; centres past holes.Length are
    /// ignored.
    /// </summary>
    public void UpdateHighlights(float holeSize = ViewConstant.TUTORIAL_HOLE_SIZE_GRID)
    {
        bool isActive;

        // Canvas units become world units: size × GRID_SCALE / 1.05 ÷ canvas height × twice the
        // orthographic size. Example: holeSize 100, GRID_SCALE 1.05, canvas height 1920 and
        // orthographicSize 9.6 give 1 world unit.
        Vector2 realHoleSize = Vector2.one * ViewConstant.GRID_SCALE / 1.05f * holeSize / canvasRectTransform.rect.height * Camera.main.orthographicSize * 2f;

        for (int i = 0, l = holes.Length; i < l; i++)
        {
            GameObject hole = holes[i];

            // The assignment records whether this hole has a centre, for SetActive below.
            if (isActive = (i < centersInRect.Count))
            {
                hole.transform.localPosition = centersInRect[i];

                RectTransform holeRectTransform = hole.GetComponent<RectTransform>();
                if (holeRectTransform != null) {
                    holeRectTransform.sizeDelta = holeRectTransform.InverseTransformVector(realHoleSize);
                }
            }

            hole.SetActive(isActive);
        }

        // Pointer hits on the shroud image count only where alpha is at least 0.9, so presses on
        // fainter parts fall through.
        image.alphaHitTestMinimumThreshold = 0.9f;
    }

    public void SetHintPosition(Vector3 pos)
    {
        gHint.transform.localPosition = pos;
    }

    public void SetArrowPosition(Vector3 pos)
    {
        // Uses the same canvas-to-world ratio as the holes, then raises the arrow 2.2 world units.
        tutorialArrow.SetOriginalPos(pos / canvasRectTransform.rect.height * Camera.main.orthographicSize * 2f + new Vector3(0, 2.2f));
    }

    public void SetText(string str)
    {
        txtHint.text = str;
    }

    public void SetButtonText(string str)
    {
        // An empty label hides the button's parent object.
        if(str == string.Empty) {
            txtButton.transform.parent.gameObject.SetActive(false);
        } else {
            txtButton.transform.parent.gameObject.SetActive(true);
            txtButton.text = str;
        }
    }

    public void Hide()
    {
        // Hint and arrow are moved to y = 1000 before the overlay is deactivated.
        gHint.transform.position = new Vector3(0, 1000);
        tutorialArrow.SetOriginalPos(new Vector3(0, 1000));

        gameObject.SetActive(false);
        if (!tutorialView.hasTutorial()) tutorialView.onFinish();
    }
}
