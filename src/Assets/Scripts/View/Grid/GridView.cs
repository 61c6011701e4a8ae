/*
 * Renders a match-grid board inside a UI RectTransform and keeps it in step with model events. It
 * builds cell and element layers on demand, keeps a token-to-GameObject map for element lookups,
 * and converts between row/column cells and world positions around the grid's centre. Update polls
 * the mouse, hit-tests element views and sends begin-touch, end-touch or swap requests through
 * injected commands. Event handlers such as replace, swap, move, clear, spread, shuffle and
 * booster effects play DOTween animations and sounds, and most of them end by reporting each
 * affected token through SetElementActionComplete. onGridInitialized must run before position
 * conversions are meaningful, because it sets gridMiddle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;

[RequireComponent(typeof(RectTransform))]
public sealed class GridView : View
{
    /// <summary>
    /// Played by callElementSwapCommand when the swap command reports success; sfxNonSwipe is
    /// played when it reports failure or the command is null.
    /// </summary>
    public AudioSource sfxSwipe;
    public AudioSource sfxNonSwipe;
    /// <summary>
    /// Escalating match sounds. PlayMatchSFX plays the entry at matchSFXIndex, which rises once per
    /// onElementMoved call up to the last index and returns to 0 when the grid is enabled again.
    /// </summary>
    public AudioSource[] sfxMatches;
    public AudioSource sfxBombCreated;
    public AudioSource sfxStripeActivated;
    public AudioSource sfxBombActivated;
    /// <summary>
    /// sfxCool, sfxGoodMove, sfxAmazing, sfxExcellent and sfxAwesome are played with the matching
    /// praise banner that OnGridEnabled chooses from matchSFXIndex.
    /// </summary>
    public AudioSource sfxCool;
    public AudioSource sfxGoodMove;
    public AudioSource sfxAmazing;
    public AudioSource sfxExcellent;
    public AudioSource sfxAwesome;
    public AudioSource sfxYouWin;

    /// <summary>
    /// Base keys for layerMap. The cell layer is key CELLS (0), and an element layer is keyed
    /// ELEMENTS + (int)ElementLayer, so an ElementLayer value of 2 gives key 3. EnsureGridLayer
    /// also uses the key as the layer's sibling index.
    /// </summary>
    public enum LayerOffset
    {
        CELLS,
        ELEMENTS,
    }

    /// <summary>
    /// Maps a layer key to its layer GameObject. Entries are added only through setLayer, which
    /// EnsureGridLayer calls.
    /// </summary>
    private class LayerMap : Dictionary<int, GameObject>
    {
    }

    private LayerMap layerMap;
    /// <summary>
    /// Token-to-element lookup that compares keys with TokenComparer. Entries are written by
    /// setElement and removed by DeleteElement. A view missing from this map cannot be found by
    /// touch, animation or clear handlers.
    /// </summary>
    private Dictionary<Token, GameObject> elementByTokenMap;

    private int rowCount;
    private int columnCount;

    /// <summary>
    /// Index into sfxMatches, kept between 0 and sfxMatches.Length - 1. OnGridEnabled also reads it
    /// as a move-chain counter to choose a praise banner.
    /// </summary>
    private int matchSFXIndex;

    /// <summary>
    /// Element whose touch BeginTouch accepted. While it is non-null, Update processes input every
    /// frame, even when no new press happens, so it can detect a drag onto another element or a
    /// release.
    /// </summary>
    private ElementViewAbstract touchedElementView;

    private ElementSwapHint elementSwapHint;

    private GridShuffleAnimation gridShuffleAnimation;

    /// <summary>
    /// The helpers that hold a reference to this view are built here. elementPayoutPool is only
    /// created here, because its init needs the transform and waits for Start.
    /// </summary>
    public GridView()
    {
        layerMap = new LayerMap();
        elementByTokenMap = new Dictionary<Token, GameObject>(new TokenComparer());
        elementPayoutPool = new ElementPayoutPool();
        elementSwapHint = new ElementSwapHint(this);
        gridShuffleAnimation = new GridShuffleAnimation(this);
    }

    /// <summary>
    /// These properties are filled by the injection framework and are used from input handling and
    /// animation callbacks. They are not set when the constructor runs.
    /// </summary>
    [Inject]
    public ElementSwapCommand elementSwapCommand { get; set; }

    [Inject]
    public ModelInterface modelInterface { get; set; }

    [Inject]
    public ElementObjectPool elementPool { get; set; }

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    [Inject]
    public GridLayerPrefabProvider gridLayerPrefabProvider { get; set; }

    [Inject]
    public ElementTouchCommand elementTouchCommand { get; set; }

    [Inject]
    public ElementRouteMap elementRouteMap { get; set; }

    [Inject]
    public GameOverCommand gameOverCommand { get; set; }

    [Inject]
    public ElementResponseCommand elementResponseCommand { get; set; }

    /// <summary>
    /// Banner objects. They are shown by moving them to the local origin and scaling up, and hidden
    /// by scaling to zero and parking them at vTextPosOutsideScreen.
    /// </summary>
    public GameObject gCool;
    public GameObject gGoodMove;
    public GameObject gAmazing;
    public GameObject gExcellent;
    public GameObject gAwesome;
    public GameObject gFiveMovesLeft;
    public GameObject gYouWin;

    ElementPayoutPool elementPayoutPool;

    /// <summary>
    /// gridSize is the board's size in local units (cell size × column and row counts), and
    /// gridMiddle is half of it. Both are set in onGridInitialized and are used by every position
    /// conversion.
    /// </summary>
    private Vector2 gridSize;
    private Vector2 gridMiddle;
    private Camera mainCamera;
    private Canvas mainCanvas;
    [SerializeField]
    private GameObject cellPrefab;
    private GameObject topLayer;
    private GameObject stripeEffectPrefab;
    private Tween elementTouchTween;
    /// <summary>
    /// Half a cell. convertToPosition adds it so a row/column maps to the cell's centre rather than
    /// its top-left corner.
    /// </summary>
    private Vector2 cellMiddle = ViewConstant.GRID_CELL_SIZE / 2f;

    /// <summary>
    /// Caches the camera and canvas for Update's hit testing. If no object is tagged MainCanvas,
    /// mainCanvas stays null and Update hit-tests with raw screen coordinates.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mainCamera = Camera.main;

        var canvasGO = GameObject.FindGameObjectWithTag("MainCanvas");
        if (canvasGO != null)
        {
            mainCanvas = canvasGO.GetComponent<Canvas>();
        }
    }

    protected override void Start()
    {
        // Retarget GridView to fit screen
        RectTransform selfRect = GetComponent<RectTransform>();
        RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
       
        // The +10 leaves a margin. Taking the Min with the current scale means the grid can only
        // shrink, never grow. Example: parent width 700 and grid width 790 give ratio 700/800 =
        // 0.875, so a scale of 1 becomes 0.875.
        float ratio = parentRect.rect.width / (selfRect.rect.width + 10);
        transform.localScale = Vector3.one * Math.Min(ratio, transform.localScale.x);
        // Publishes the fitted scale through the shared ViewConstant for other code to read.
        ViewConstant.GRID_SCALE = transform.localScale.x;
		
        base.Start();
        // The payout pool is initialised with this transform only after the view has started.
        elementPayoutPool.init(transform);
    }

    /// <summary>
    /// Stops any running swap hint so it does not continue while the view is disabled.
    /// </summary>
    protected override void OnDisable()
    {
        elementSwapHint.Stop();
        base.OnDisable();
    }

    private void setLayer(GameObject gameObject, int layer)
    {
        layerMap[layer] = gameObject;
    }

    /// <summary>
    /// Caches the TOP element layer once it exists. getElementLayer does not create the layer, so
    /// this returns null until the layer is created. A null result is not cached, so later calls
    /// look again.
    /// </summary>
    private Transform GetTopLayer()
    {
        if (topLayer == null)
        {
            topLayer = getElementLayer(ElementLayer.TOP);
        }
        return topLayer != null ? topLayer.transform : null;
    }

    private GameObject getElementLayer(ElementLayer elementLayer)
    {
        // Turns an ElementLayer into its layerMap key by adding the ELEMENTS offset.
        return getLayer((int)LayerOffset.ELEMENTS + (int)elementLayer);
    }

    /// <summary>
    /// Returns null for a key that has no layer yet, so callers must check before using the result.
    /// </summary>
    private GameObject getLayer(int layer)
    {
        GameObject gameObject = null;
        if (layerMap.ContainsKey(layer))
        {
            gameObject = layerMap[layer];
        }
        return gameObject;
    }

    /// <summary>
    /// A null object is ignored. A token that is already mapped has its entry replaced by the new
    /// object.
    /// </summary>
    internal void setElement(GameObject gameObject, Token elementToken)
    {
        if (gameObject != null)
        {
            elementByTokenMap[elementToken] = gameObject;
        }
    }

    public GameObject getElement(Token elementToken)
    {
        GameObject gameObject = null;
        // TryGetValue leaves gameObject null when the token is not mapped.
        elementByTokenMap.TryGetValue(elementToken, out gameObject);
        return gameObject;
    }

    /// <summary>
    /// Null when the token has no live view. ShootRainbow uses this to skip targets that are
    /// already gone.
    /// </summary>
    public Vector3? GetElementPosition(Token elementToken)
    {
        Vector3? position = null;

        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            position = elementView.transform.position;
        }

        return position;
    }

    /// <summary>
    /// Invalid tokens are never looked up. A mapped object without an ElementViewAbstract component
    /// also gives null.
    /// </summary>
    public ElementViewAbstract GetElementView(Token elementToken)
    {
        ElementViewAbstract elementView = null;
        if (elementToken.isValid())
        {
            GameObject gameObject = getElement(elementToken);
            if (gameObject != null)
            {
                elementView = gameObject.GetComponent<ElementViewAbstract>();
            }
        }
        return elementView;
    }

    /// <summary>
    /// The token mapping is removed first, so lookups, touch tests and later handlers stop seeing
    /// the element straight away. The tween has zero duration, and its completion moves the object
    /// to the last sibling and offers it to the pool. If the pool does not take it back, the object
    /// is destroyed.
    /// </summary>
    public void DeleteElement(ElementViewAbstract elementView)
    {
        if (elementView != null && elementView.gameObject != null)
        {
            if (elementView.Token.isValid())
            {
                elementByTokenMap.Remove(elementView.Token);
            }

            elementView.transform.DOScale(Vector3.zero, 0)
            .OnComplete(() =>
            {
                elementView.transform.SetAsLastSibling();
                if (!elementPool.returnInstance(elementView))
                {
                    Destroy(elementView.gameObject);
                }
            });
        }
    }

    public void DeleteElement(Token elementToken)
    {
        DeleteElement(GetElementView(elementToken));
    }

    public Vector3 convertToPosition(CellHolder cellHolder)
    {
        return convertToPosition(cellHolder.rc);
    }

    public Vector3 convertToPosition(CellRC rc, ElementSize? rectSize = null)
    {
        return convertToPosition(rc.row, rc.column, rectSize);
    }

    /// <summary>
    /// Maps a cell to a world point. Rows grow downward (y is subtracted) and columns grow
    /// rightward from the grid's top-left corner. Example with 100-unit cells on a 9×9 grid
    /// (gridMiddle 450,450): row 0, column 0, size One gives local (-450+0+50, 450-0-50) = (-400,
    /// 400). A 2×2 size at the same cell shifts x by -50 and y by +50 rows-wise, giving (-450,
    /// 350).
    /// </summary>
    public Vector3 convertToPosition(int row, int column, ElementSize? rectSize = null)
    {
        ElementSize size = rectSize == null ? ElementSize.One : rectSize.Value;

        // For multi-cell sizes, x moves left by (width-1)/2 cells and y moves down by (height-1)/2
        // cells from the given rc.
        Vector2 position = new Vector2(
            (column - ((size.width - 1) / 2.0f)) * ViewConstant.GRID_CELL_SIZE.x,
            (row + ((size.height - 1) / 2.0f)) * ViewConstant.GRID_CELL_SIZE.y);

        Vector3 localPosition = new Vector3(
            -gridMiddle.x + position.x + cellMiddle.x,
            gridMiddle.y - position.y - cellMiddle.y,
            0);

        // The result is in world space, so it includes the grid's fitted scale and its placement.
        return transform.TransformPoint(localPosition);
    }

    /// <summary>
    /// Always uses a one-cell size. It returns the local point that convertToPosition computed
    /// before the world transform was applied.
    /// </summary>
    public Vector3 convertToLocalPosition(int row, int column)
    {
        Vector3 position = convertToPosition(row, column);
        return transform.InverseTransformPoint(position);
    }

    public Vector3 convertToLocalPosition(CellRC rc)
    {
        return convertToLocalPosition(rc.row, rc.column);
    }

    /// <summary>
    /// Inverse of convertToPosition, but without removing cellMiddle. The quotients are therefore
    /// fractional: with 100-unit cells on a 9×9 grid, local (-400, 400) gives x 450-400 = 50 and y
    /// 450-400 = 50, which is row 0.5, column 0.5. CellRC decides how these floats become a cell.
    /// </summary>
    public CellRC ConvertToCell(Vector2 position)
    {
        Vector3 localPosition = transform.InverseTransformPoint(position);
        Vector2 position2D = new Vector2(
            gridMiddle.x + localPosition.x,
            gridMiddle.y - localPosition.y);

        return new CellRC(
            position2D.y / ViewConstant.GRID_CELL_SIZE.y,
            position2D.x / ViewConstant.GRID_CELL_SIZE.x);
    }

    /// <summary>
    /// The prefab is loaded once and cached. Each call adds a new instance under the top layer,
    /// passes onComplete to its StripeEffect component if one exists, centres it on the cell and
    /// rotates it about z by rotationDegree.
    /// </summary>
    public void StripeEffect(CellRC rc, float rotationDegree, TweenCallback onComplete = null)
    {
        if (stripeEffectPrefab == null)
        {
            stripeEffectPrefab = Resources.Load<GameObject>(Path.Combine("prefab", "stripe-effect"));
        }

        GameObject stripeEffect = Instantiate(stripeEffectPrefab, GetTopLayer());
        if (stripeEffect != null)
        {
            StripeEffect effector = stripeEffect.GetComponent<StripeEffect>();
            if (effector != null)
            {
                effector.OnComplete(onComplete);
            }

            stripeEffect.transform.position = convertToPosition(rc);
            stripeEffect.transform.localRotation = Quaternion.Euler(0, 0, rotationDegree);
        }
    }

    /// <summary>
    /// Loads the prefab on every call and places an instance over the cell on the top layer.
    /// Converting through Vector2 sets z to 0.
    /// </summary>
    public void SquareBombEffect(CellRC rc, ElementColor elementColor)
    {
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("prefab", "bomb-destroy"));
        GameObject bomb = Instantiate(prefab, GetTopLayer());
        Vector2 position = convertToPosition(rc);
        bomb.transform.position = new Vector3(position.x, position.y);
    }

    /// <summary>
    /// Same as SquareBombEffect, but with the bold bomb prefab.
    /// </summary>
    public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor)
    {
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("prefab", "bomb-bold-destroy"));
        GameObject bomb = Instantiate(prefab, GetTopLayer());
        Vector2 position = convertToPosition(rc);
        bomb.transform.position = new Vector3(position.x, position.y);
    }

    /// <summary>
    /// Returns the first view whose TakeTouch accepts the point, following the map's enumeration
    /// order. Returns null if no view accepts it. Null map values and objects without a view are
    /// skipped.
    /// </summary>
    internal ElementViewAbstract findTouchElementView(Vector3 touchPosition)
    {
        ElementViewAbstract elementView = null;

        int count = elementByTokenMap.Count();
        for (int i = 0; i < count; ++i)
        {
            GameObject gameObject = elementByTokenMap.ElementAt(i).Value;
            if (gameObject != null)
            {
                ElementViewAbstract abstractView = gameObject.GetComponent<ElementViewAbstract>();
                if (abstractView != null && abstractView.TakeTouch(touchPosition))
                {
                    elementView = abstractView;
                    break;
                }
            }
        }

        return elementView;
    }

    /// <summary>
    /// Every one-shot sound goes through the global AudioSFX mute flag.
    /// </summary>
    public void PlaySFX(AudioSource audioSource)
    {
        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Restarts the current match sound only if it is idle or has played for more than 0.1 s. Many
    /// clears in the same moment therefore give one sound instead of restarting it on every call.
    /// </summary>
    public void PlayMatchSFX()
    {
        if (!AudioSFX.muted)
        {
            AudioSource sfx = sfxMatches[matchSFXIndex];

            if (!sfx.isPlaying || sfx.time > 0.1f)
            {
                sfx.Play();
            }
        }
    }

    /// <summary>
    /// Stops at the last index. With 10 sounds, the index never goes past 9, so a long chain keeps
    /// playing the top sound.
    /// </summary>
    public void IncreaseMatchSFX()
    {
        if (matchSFXIndex < sfxMatches.Length - 1)
        {
            matchSFXIndex++;
        }
    }

    public void ResetMatchSFX()
    {
        matchSFXIndex = 0;
    }

    /// <summary>
    /// Rewind puts the element back to its state before the tween, and then Kill fires the OnKill
    /// handler set in Update, which clears elementTouchTween.
    /// </summary>
    public void KillElementTouchTween()
    {
        if (elementTouchTween != null
            && elementTouchTween.IsActive())
        {
            elementTouchTween.Rewind();
            elementTouchTween.Kill();
        }
    }

    /// <summary>
    /// Guard so that touch processing does not run again while it is already running. It is set at
    /// the start of the block and cleared at its end.
    /// </summary>
    private bool isUpdatingOnTouch;
    /// <summary>
    /// Runs only while the grid is enabled and the shroud is neither visible nor under the pointer.
    /// On the first frame over an element, BeginTouch decides whether the element becomes
    /// touchedElementView, and a refusal restarts the hint. On later frames, moving onto a
    /// different element starts a swap. Releasing over the same element calls EndTouch, and if
    /// EndTouch returns false the hint restarts and the touch tween plays. While the pointer is
    /// over no element, nothing changes and touchedElementView is kept.
    /// </summary>
    void Update()
    {
        if (!isUpdatingOnTouch && gridIsEnabled)
        {
            isUpdatingOnTouch = true;
            if (touchedElementView != null || Input.GetMouseButtonDown(0))
            {
                if (!HDShroudView.instance.GetVisible() && !Utils.IsPointerOverShroud())
                {
                    Vector3 touchPosition = Input.mousePosition;
                    if (mainCamera != null && mainCanvas != null)
                    {
                        // Using the canvas plane distance as z makes ScreenToWorldPoint land on
                        // the canvas plane, so the point matches the element views' world
                        // positions.
                        touchPosition.z = mainCanvas.planeDistance;
                        touchPosition = mainCamera.ScreenToWorldPoint(touchPosition);
                    }

                    ElementViewAbstract touchElementView = findTouchElementView(touchPosition);
                    if (touchElementView != null && touchElementView.gameObject.activeInHierarchy)
                    {
                        elementSwapHint.Stop();
                        if (touchedElementView == null)
                        {
                            if (elementTouchCommand.BeginTouch(touchElementView.Token, ConvertToCell(touchPosition)))
                            {
                                touchedElementView = touchElementView;
                            }
                            else
                            {
                                elementSwapHint.Run();
                            }
                        }
                        else
                        {
                            KillElementTouchTween();

                            if (touchedElementView != touchElementView)
                            {
                                // touchedElementView is cleared before the swap starts, so the
                                // next frame starts a fresh touch and does not repeat the swap.
                                var data = new ElementSwapData(touchedElementView.Token, touchElementView.Token);
                                touchedElementView = null;
                                StartCoroutine(callElementSwapCommand(elementSwapCommand, data));
                            }
                            else
                            {
                                if (!Input.GetMouseButton(0))
                                {
                                    if (!elementTouchCommand.EndTouch(
                                            touchedElementView.Token,
                                            ConvertToCell(touchPosition)
                                        )
                                    )
                                    {
                                        elementSwapHint.Run();
                                        elementTouchTween = touchedElementView.CreateTouchTween();
                                        if (elementTouchTween != null)
                                        {
                                            elementTouchTween
                                                .OnKill(() =>
                                                {
                                                    elementTouchTween = null;
                                                });
                                            elementTouchTween.Play();
                                        }
                                    }
                                    touchedElementView = null;
                                }
                            }
                        }
                    }
                }
            }
            isUpdatingOnTouch = false;
        }
    }

    /// <summary>
    /// Waits one frame before executing the swap. A null command counts as a refused swap and plays
    /// the non-swipe sound.
    /// </summary>
    IEnumerator callElementSwapCommand(ElementSwapCommand swapCommand, ElementSwapData data)
    {
        yield return null;

        bool swapped = swapCommand != null && swapCommand.Execute(data);
        if (swapped)
        {
            PlaySFX(sfxSwipe);
        }
        else
        {
            PlaySFX(sfxNonSwipe);
        }
    }

    #region Initializing

    /// <summary>
    /// The source view is deleted before the destination is created, so the new view is created
    /// after the old token's mapping has been removed.
    /// </summary>
    private void replaceGridElementView(ElementReplaceData elementReplaceData)
    {
        DeleteElement(elementReplaceData.source);
        CreateElement(elementReplaceData.destination);
    }
    #endregion


    /// <summary>
    /// GROUND when the holder has a defined rc, and AIR otherwise.
    /// </summary>
    public ElementPhysicalLocation GetLocation(CellHolder holder) {
		if (holder.rc != CellRC.Undefined)
            return ElementPhysicalLocation.GROUND;
        else
            return ElementPhysicalLocation.AIR;
	}



    #region Respond Element Event

    /// <summary>
    /// Example: a 9×9 grid with 100-unit cells gives gridSize (900, 900) and gridMiddle (450, 450),
    /// the origin that every conversion measures from. Cells and their two container objects are
    /// built only when the data has cells. A null element list is treated as empty.
    /// </summary>
    public void onGridInitialized(GridData data)
    {
        rowCount = data.rowCount;
        columnCount = data.columnCount;

        // recalculate coordinates of grid universe area
        gridSize = new Vector2(
            ViewConstant.GRID_CELL_SIZE.x * columnCount,
            ViewConstant.GRID_CELL_SIZE.y * rowCount);

        gridMiddle = gridSize / 2;

        if (data.cells.Count > 0)
        {
            // Key 0, so the cell layer also gets sibling index 0 and sits below every element
            // layer.
            GameObject cellLayer = EnsureGridLayer((int)LayerOffset.CELLS);

            GameObject backDump = new GameObject("Back Dump");
            backDump.transform.SetParent(cellLayer.transform);
            backDump.transform.localScale = Vector3.one;

            GameObject cornerDump = new GameObject("Corner Dump");
            cornerDump.transform.SetParent(cellLayer.transform);
            cornerDump.transform.localScale = Vector3.one;

            foreach (CellData cellData in data.cells)
            {
                createCell(cellData, cellLayer.transform, backDump.transform, cornerDump.transform);
            }

            // The two containers are handed to every cell's init and then moved after all cells.
            // Anything the cells place in them is ordered after the cells, with Corner Dump last.
            backDump.transform.SetAsLastSibling();
            cornerDump.transform.SetAsLastSibling();
        }

        foreach (ElementData elementData in data.elements ?? Enumerable.Empty<ElementData>())
        {
            ElementViewAbstract elementView = CreateElement(elementData);
            if (elementView != null)
            {
                elementView.UpdateLocation();
            }
        }
    }

    /// <summary>
    /// Returns null and creates nothing if the parent or cellPrefab is missing.
    /// </summary>
    public GameObject createCell(CellData cellData, Transform parent, Transform backDump, Transform cornerDump)
    {
        GameObject gameObject = null;
        if (parent != null && cellPrefab != null)
        {
            gameObject = Instantiate(cellPrefab, parent);
            if (gameObject != null)
            {
                gameObject.transform.position = convertToPosition(cellData.rc);
                HDCellView cellView = gameObject.GetComponent<HDCellView>();
                if (cellView != null)
                {
                    cellView.init(cellData, backDump, cornerDump);
                }
            }
        }
        return gameObject;
    }

    public void onElementCreatingStart(ElementData elementData)
    {
        CreateElement(elementData);
    }

    /// <summary>
    /// Unlike the general replace animation, the source does not shrink. The replacement runs at
    /// once and then the new destination view gets a short punch. If the source object is missing
    /// or onReplacingComplete is null, nothing runs, including onComplete.
    /// </summary>
    void PlayPearlReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete)
    {
        var gSrcElement = getElement(replaceData.source);
        if (gSrcElement != null && gSrcElement.transform != null && onReplacingComplete != null)
        {
            onReplacingComplete();
            var gDestElement = getElement(replaceData.destination.token);

            if (gDestElement != null && gDestElement.transform != null)
            {
                gDestElement.transform
                    .DOPunchScale((Vector3)ViewConstant.ELEMENT_SCALE_PUNCH, 0.05f, 1, 1)
                    .SetAutoKill()
                    .OnComplete(onComplete)
                    .Play();
            }
        }
    }

    /// <summary>
    /// Shrinks the source over 0.05 s. Only after that does onReplacingComplete swap the views, and
    /// then the destination punches. onComplete runs only if onReplacingComplete was given and the
    /// new destination object is found.
    /// </summary>
    void PlayElementReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete)
    {
        var gSrcElement = getElement(replaceData.source);
        if (gSrcElement != null && gSrcElement.transform != null)
        {
            var destroy = gSrcElement.transform
                .DOScale(Vector3.zero, 0.05f);
            if (onReplacingComplete != null)
            {
                destroy.OnComplete(() =>
                {
                    onReplacingComplete();
                    var gDestElement = getElement(replaceData.destination.token);

                    if (gDestElement != null && gDestElement.transform != null)
                    {
                        gDestElement.transform
                            .DOPunchScale((Vector3)ViewConstant.ELEMENT_SCALE_PUNCH, 0.05f, 1, 1)
                            .SetAutoKill()
                            .OnComplete(onComplete)
                            .Play();
                    }
                });
            }
            destroy.SetAutoKill().Play();
        }
    }

    /// <summary>
    /// CLAM_PEARL destinations use the animation without shrinking. Both completion callbacks
    /// report the source and destination tokens. The booster-created sound is played only on the
    /// non-pearl path.
    /// </summary>
    public void onElementReplacing(ElementReplaceData replaceData)
    {
        if (replaceData.destination.type == ElementType.CLAM_PEARL)
        {
            PlayPearlReplaceAnimation(replaceData, () =>
            {
                replaceGridElementView(replaceData);
            }, () =>
            {
                SetElementActionComplete(replaceData.source);
                SetElementActionComplete(replaceData.destination.token);
            });
        }
        else
        {
            PlayElementReplaceAnimation(replaceData, () =>
            {
                replaceGridElementView(replaceData);
            }, () =>
            {
                SetElementActionComplete(replaceData.source);
                SetElementActionComplete(replaceData.destination.token);
            });

            if (replaceData.destination.type == ElementType.BOOSTER_STRIPE_HORIZONTAL ||
                replaceData.destination.type == ElementType.BOOSTER_STRIPE_VERTICAL ||
                replaceData.destination.type == ElementType.BOOSTER_DIAGONALS ||
                replaceData.destination.type == ElementType.BOOSTER_SQUARE ||
                replaceData.destination.type == ElementType.BOOSTER_SUPER_COLOR ||
				replaceData.destination.type == ElementType.BOOSTER_FLYER)
            {
                PlaySFX(sfxBombCreated);
            }
        }
    }

    /// <summary>
    /// All origin views that still exist move to the destination cell together over 0.125 s. Each
    /// is then removed through its own Remove, or deleted if Remove returns false. After that the
    /// destination element is created and punched. Every origin token and the spawn are reported
    /// complete only when the spawn's punch ends, so that reporting depends on CreateElement
    /// succeeding.
    /// </summary>
    public void OnElementsTransforming(IEnumerable<Token> originElementGroup, ElementData destinationElement)
    {
        var sequence = DOTween.Sequence();
        Vector3 endPosition = convertToPosition(destinationElement.Holder);

        List<ElementViewAbstract> originViewList = new List<ElementViewAbstract>();

        foreach (Token originElementToken in originElementGroup)
        {
            ElementViewAbstract originView = GetElementView(originElementToken);
            if (originView != null && originView.transform != null)
            {
                sequence.Join(originView.transform.DOMove(endPosition, 0.125f));
                originViewList.Add(originView);
            }
        }
        sequence.OnComplete(() =>
        {
            foreach (ElementViewAbstract originElementView in originViewList)
            {
                if (!originElementView.Remove())
                {
                    DeleteElement(originElementView);
                }
            }

            ElementViewAbstract spawn = CreateElement(destinationElement);
            if (spawn != null && spawn.transform != null)
            {
                spawn.transform
                    .DOPunchScale((Vector3)ViewConstant.ELEMENT_SCALE_PUNCH, 0.125f, 1, 1)
                    .OnComplete(() =>
                    {
                        foreach (Token originElementToken in originElementGroup)
                        {
                            SetElementActionComplete(originElementToken);
                        }
                        spawn.UpdateLocation();
                        SetElementActionComplete(spawn.Token);
                    });
            }
        });
        sequence.Play();

        if (destinationElement.type == ElementType.BOOSTER_STRIPE_HORIZONTAL ||
            destinationElement.type == ElementType.BOOSTER_STRIPE_VERTICAL ||
            destinationElement.type == ElementType.BOOSTER_DIAGONALS ||
            destinationElement.type == ElementType.BOOSTER_SQUARE ||
            destinationElement.type == ElementType.BOOSTER_SUPER_COLOR ||
			destinationElement.type == ElementType.BOOSTER_FLYER)
        {
            PlaySFX(sfxBombCreated);
        }
    }

    /// <summary>
    /// The token is read after DeleteElement, which only removes the mapping and schedules the
    /// scale-down, so the view is still there to read.
    /// </summary>
    public void CompleteElementRemove(ElementViewAbstract elementView)
    {
        if (elementView != null)
        {
            DeleteElement(elementView);
            SetElementActionComplete(elementView.Token);
        }
    }

    /// <summary>
    /// Starts the view's own fly-away and plays the current match sound. Unknown tokens are
    /// ignored.
    /// </summary>
    public void FlyAwayElement(Token elementToken)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            elementView.startFlyingAway();
            PlayMatchSFX();
        }
    }

    /// <summary>
    /// Tries three ways in order: throw the view into the goal, when goal data and a current
    /// objective view exist; then the view's own Remove; and only if both decline, startDestroying
    /// with a type-specific sound. Square bombs play the bomb sound, the other booster types play
    /// the stripe sound, and everything else plays the match sound.
    /// </summary>
    public void ClearElement(Token elementToken, GoalData? goalData = null)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            bool result = false;
            if (goalData != null && ObjectiveAbstractView.current != null)
            {
                result = ObjectiveAbstractView.current.ThrowElementIntoGoal(elementView, goalData.Value);
            }

            if (!result)
            {
                result = elementView.Remove();
            }

            if (!result)
            {
                elementView.startDestroying();

                if (elementView.ElementType == ElementType.BOOSTER_SQUARE)
                {
                    PlaySFX(sfxBombActivated);
                }
                else if (elementView.ElementType == ElementType.BOOSTER_STRIPE_HORIZONTAL
                    || elementView.ElementType == ElementType.BOOSTER_STRIPE_VERTICAL
                    || elementView.ElementType == ElementType.BOOSTER_DIAGONALS
                    || elementView.ElementType == ElementType.BOOSTER_SUPER_COLOR
					|| elementView.ElementType == ElementType.BOOSTER_FLYER)
                {
                    PlaySFX(sfxStripeActivated);
                }
                else
                {
                    PlayMatchSFX();
                }
            }
            else
            {
                PlayMatchSFX();
            }
        }
        else
        {
            DeleteElement(elementToken);
        }
    }

    /// <summary>
    /// Forwards the special-selection reaction to the view. Unknown tokens are ignored.
    /// </summary>
    public void OnElementSelectedSpecial(Token elementToken)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);

        if (elementView != null && elementView.transform != null)
        {
            elementView.OnSelectedSpecial();
        }
    }

    /// <summary>
    /// Both views are lifted to AIR and their sibling order is swapped when origin comes first. For
    /// example, origin at 2 and destination at 5 end with the destination at 2 and the origin at 5.
    /// The end positions are read when the tweens are built. Holders are exchanged only on
    /// completion, and then both tokens are reported complete and onSwapFinish is called.
    /// </summary>
    public void SwapElements(ElementSwapData elementSwapData)
    {
        ElementViewAbstract originView = GetElementView(elementSwapData.origin);
        ElementViewAbstract destinationView = GetElementView(elementSwapData.destination);

        if (originView != null && originView.transform != null
            && destinationView != null && destinationView.transform != null)
        {
            originView.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
            destinationView.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);

            int originIndex = originView.transform.GetSiblingIndex();
            int destinationIndex = destinationView.transform.GetSiblingIndex();

            if (originIndex <= destinationIndex)
            {
                destinationView.transform.SetSiblingIndex(originIndex);
                originView.transform.SetSiblingIndex(destinationIndex);
            }

            float duration = TransformMoveDuration(ViewConstant.ELEMENT_MOVING_ANIMATION_DURATION, originView.transform.position, destinationView.transform.position);

            DOTween.Sequence()
                .Append(originView.transform.DOMove(destinationView.transform.position, duration))
                .Join(destinationView.transform.DOMove(originView.transform.position, duration))
                .OnComplete(() =>
                {
                    CellHolder originHolder = originView.Holder;
                    CellHolder destinationHolder = destinationView.Holder;

                    originView.UpdateLocation(destinationHolder);
                    destinationView.UpdateLocation(originHolder);

                    SetElementActionComplete(originView.Token);
                    SetElementActionComplete(destinationView.Token);

                    elementSwapCommand.onSwapFinish(elementSwapData);
                });
        }
    }

    /// <summary>
    /// Scales a per-unit duration by the world distance. For example, 0.002 s per unit over 100
    /// units gives 0.2 s, so longer or less-scaled moves take longer.
    /// </summary>
    public float TransformMoveDuration(float duration, Vector3 startPosition, Vector3 endPosition)
    {
        return duration * Vector3.Distance(startPosition, endPosition);
    }

    /// <summary>
    /// Punches both views 7 world units toward each other over 0.2 s along the line between them.
    /// Afterwards, UpdateLocation with no argument puts each view back at its own holder, and both
    /// tokens are reported complete.
    /// </summary>
    public void OnElementSwapRefused(ElementSwapData swapData)
    {
        ElementViewAbstract originView = GetElementView(swapData.origin);
        ElementViewAbstract destinationView = GetElementView(swapData.destination);

        if (originView != null && originView.transform != null
            && destinationView != null && destinationView.transform != null)
        {
            var distanceVector = destinationView.transform.position - originView.transform.position;

            Vector3 movementDirection = 7 * (distanceVector / distanceVector.magnitude);
            DOTween.Sequence()
                .Append(originView.transform.DOPunchPosition(movementDirection, 0.2f, 1, 1f))
                .Join(destinationView.transform.DOPunchPosition(-1 * movementDirection, 0.2f, 1, 1f))
                .OnComplete(() =>
                {
                    originView.UpdateLocation();
                    destinationView.UpdateLocation();

                    SetElementActionComplete(swapData.origin);
                    SetElementActionComplete(swapData.destination);
                })
                .SetAutoKill()
                .Play();
        }
    }

    /// <summary>
    /// Forwards the refused-special reaction to the view. Unknown tokens are ignored.
    /// </summary>
    public void OnElementSwapRefusedSpecial(Token elementToken)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);

        if (elementView != null && elementView.transform != null)
        {
            elementView.OnSwapRefusedSpecial();
        }
    }
    #endregion

    /// <summary>
    /// Local position used to park banners off the grid. IsYouWinVisible treats any position other
    /// than the local origin as hidden.
    /// </summary>
    private static Vector3 vTextPosOutsideScreen = new Vector3(0, 2000, 0);

    GameObject EnsureGridLayer(ElementLayer elementLayer)
    {
        return EnsureGridLayer((int)LayerOffset.ELEMENTS + (int)elementLayer);
    }

    /// <summary>
    /// Creates a layer from the provider's prefab the first time its key is asked for. The layer
    /// gets sibling index equal to the key, so layers stack in key order. Returns null, and records
    /// nothing, when the provider has no prefab.
    /// </summary>
    GameObject EnsureGridLayer(int layer)
    {
        GameObject gameObject = getLayer(layer);
        if (gameObject == null)
        {
            GameObject elementLayerPrefab = gridLayerPrefabProvider.Prefab;
            if (elementLayerPrefab != null)
            {
                gameObject = Instantiate(elementLayerPrefab, transform);
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.SetSiblingIndex(layer);

                setLayer(gameObject, layer);
            }
        }
        return gameObject;
    }

    /// <summary>
    /// Places the view in the layer named by its data. It uses the given world position, or the
    /// holder's cell centre when none is given. Making it the first sibling draws it beneath the
    /// views already in that layer.
    /// </summary>
    ElementViewAbstract CreateElement(ElementData elementData, Vector3? position = null)
    {
        ElementViewAbstract element = null;

        GameObject elementLayer = EnsureGridLayer(elementData.layer);
        if (elementLayer != null)
        {
            element = CreateElement(elementData, elementLayer.transform);
            if (element != null)
            {
                element.transform.position = position != null ? position.Value : convertToPosition(elementData.Holder);
                element.transform.SetAsFirstSibling();
            }
        }

        return element;
    }

    /// <summary>
    /// Requires a valid token and a parent. A pooled instance is initialised from the data and
    /// zeroed to the parent's origin. Retaining views also get their child element, reused through
    /// EnsureElement when a view for it exists, and the child is given an undefined holder.
    /// </summary>
    ElementViewAbstract CreateElement(ElementData data, Transform parent)
    {
        ElementViewAbstract element = null;
        if (data.token.isValid()
            && parent != null)
        {
            element = GetElementInstance(data.type, parent);
            if (element != null)
            {
                element.init(data);
                element.transform.localPosition = Vector3.zero;

                if (element is ElementRetainAbstractView)
                {
                    var child = EnsureElement((ElementData)data.child, element.transform);
                    if (child != null)
                    {
                        (element as ElementRetainAbstractView).RetainElement(child);
                        child.UpdateLocation(CellHolder.Undefined);
                    }
                }
            }
        }
        return element;
    }

    /// <summary>
    /// Reuses an existing view for the token by moving it under the new parent. Otherwise it
    /// creates a new one there.
    /// </summary>
    ElementViewAbstract EnsureElement(ElementData data, Transform parent)
    {
        ElementViewAbstract element = GetElementView(data.token);
        if (element == null)
        {
            element = CreateElement(data, parent);
        }
        else
        {
            element.transform.SetParent(parent);
        }
        return element;
    }

    /// <summary>
    /// Drains every pending route and starts one coroutine for each. The match-sound index is
    /// raised once per call, not once per route.
    /// </summary>
    public void onElementMoved(bool isWaterTrack = false)
    {
        while (elementRouteMap.Count() > 0)
        {
            ElementRouteMap.ElementRouteData data = elementRouteMap.PopElementRoute();
            StartCoroutine(onElementMovedCoroutine(data, isWaterTrack));
        }

        IncreaseMatchSFX();
    }

    /// <summary>
    /// Waits a frame first. An element that has no view yet, such as a newly dropped one, is
    /// created at the first holder of its route, and that holder is removed so the moves start from
    /// the next one. After another frame the remaining route is handed to the view to follow.
    /// </summary>
    IEnumerator onElementMovedCoroutine(ElementRouteMap.ElementRouteData data, bool isWaterTrack = false)
    {
        yield return null;

        ElementData elementData = data.element.toElementData();
        ElementViewAbstract element = GetElementView(elementData.token);
        if (element == null)
        {
            CellHolder startingCellHolder = data.route[0];
            data.route.RemoveAt(0);
            
            element = CreateElement(elementData, convertToPosition(startingCellHolder));
        }
        yield return null;

        element.route = data.route;
        element.startMoving(isWaterTrack);
    }

    /// <summary>
    /// Lets the view react before a spread. Unknown tokens are ignored.
    /// </summary>
    public void onElementBeforeSpread(ElementData data)
    {
        ElementViewAbstract elementView = GetElementView(data.token);
        if (elementView != null)
        {
            elementView.OnBeforeSpread();
        }
    }

    public void OnElementSwapHinted(IEnumerable<Token> elementGroup)
    {
        elementSwapHint.Run(elementGroup);
    }

    /// <summary>
    /// Update handles no input while this is false.
    /// </summary>
    private bool gridIsEnabled = true;

    /// <summary>
    /// When the grid is enabled, one praise banner is chosen from the chain count: above 7 is
    /// Amazing, above 5 is Excellent, and above 3 is a random pick of Cool, Good Move or Awesome.
    /// Example: matchSFXIndex 6 gives Excellent. Each banner pops in for 0.3 s, plays its sound,
    /// holds for 0.3 s, shrinks for 0.3 s and parks off the grid. The five-moves banner, if still
    /// active, follows at 5 moves left and is deactivated afterwards, so it shows once. The count
    /// is reset at once, not after the animation.
    /// </summary>
    public void OnGridEnabled(bool enabled, int movesLeft)
    {
        gridIsEnabled = enabled;

        if (enabled)
        {
            if (matchSFXIndex > 7)
            {
                gAmazing.transform.localPosition = Vector3.zero;
                DOTween.Sequence().Append(gAmazing.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate ()
                    {

                        if (!AudioSFX.muted)
                        {
                            sfxAmazing.Play();
                        }
                        DOTween.Sequence()
                        .SetDelay(0.3f)
                        .Append(gAmazing.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
                            gAmazing.transform.localPosition = vTextPosOutsideScreen;

                            if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                            {
                                gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                    .AppendCallback(() =>
                                    {
                                        DOTween.Sequence()
                                        .SetDelay(0.5f)
                                        .Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                        .AppendCallback(() =>
                                        {
                                            gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                                            gFiveMovesLeft.SetActive(false);
                                        });
                                    });
                            }
                        });
                    });
            }
            else if (matchSFXIndex > 5)
            {
                gExcellent.transform.localPosition = Vector3.zero;
                DOTween.Sequence().Append(gExcellent.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate ()
                    {
                        if (!AudioSFX.muted)
                        {
                            sfxExcellent.Play();
                        }
                        DOTween.Sequence()
                        .SetDelay(0.3f)
                        .Append(gExcellent.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
                            gExcellent.transform.localPosition = vTextPosOutsideScreen;

                            if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                            {
                                gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                    .AppendCallback(() =>
                                    {
                                        DOTween.Sequence()
                                        .SetDelay(0.5f)
                                        .Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                        .AppendCallback(() =>
                                        {
                                            gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                                            gFiveMovesLeft.SetActive(false);
                                        });
                                    });
                            }
                        });
                    });
            }
            else if (matchSFXIndex > 3)
            {
                GameObject gText = gAwesome;
                // Range with int bounds excludes the upper bound, so r is 0, 1 or 2. The same r
                // later picks the matching sound.
                int r = UnityEngine.Random.Range(0, 3);
                if (r == 0) gText = gCool;
                else if (r == 1) gText = gGoodMove;
                gText.transform.localPosition = Vector3.zero;
                DOTween.Sequence().Append(gText.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate ()
                    {
                        if (!AudioSFX.muted)
                        {
                            if (r == 0)
                            {
                                sfxCool.Play();
                            }
                            else if (r == 1)
                            {
                                sfxGoodMove.Play();
                            }
                            else
                            {
                                sfxAwesome.Play();
                            }
                        }
                        DOTween.Sequence()
                        .SetDelay(0.3f)
                        .Append(gText.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
                            gText.transform.localPosition = vTextPosOutsideScreen;

                            if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                            {
                                gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                    .AppendCallback(() =>
                                    {
                                        DOTween.Sequence()
                                        .SetDelay(0.5f)
                                        .Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                        .AppendCallback(() =>
                                        {
                                            gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                                            gFiveMovesLeft.SetActive(false);
                                        });
                                    });
                            }
                        });
                    });
            }
            else if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
            {
                gFiveMovesLeft.transform.localPosition = Vector3.zero;
                DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(() =>
                    {
                        DOTween.Sequence()
                        .SetDelay(0.5f)
                        .Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
                            gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                            gFiveMovesLeft.SetActive(false);
                        });
                    });
            }
            ResetMatchSFX();
        }
    }

    /// <summary>
    /// OnGridShufflingComplete must be called after this, because the coroutine clears
    /// shuffledElements before its first yield, during this call.
    /// </summary>
    public void OnGridShufflingBegin(IEnumerable<Token> tokens, TweenCallback onComplete)
    {
        StartCoroutine(DoGridShuffling(tokens, onComplete));
    }

    IEnumerable<ElementData> shuffledElements = null;

    /// <summary>
    /// Waits for two events that can come in either order: the begin animation reaching its
    /// callback, and the model supplying the shuffled elements. Only when both have happened does
    /// the completing animation run with onComplete.
    /// </summary>
    IEnumerator DoGridShuffling(IEnumerable<Token> tokens, TweenCallback onComplete)
    {
        shuffledElements = null;
        bool isShuffling = false;
        gridShuffleAnimation.Begin(tokens, () =>
        {
            isShuffling = true;
        });

        yield return new WaitUntil(() => {
            return isShuffling && shuffledElements != null;
        });

        gridShuffleAnimation.Complete(shuffledElements, onComplete);
    }

    public void OnGridShufflingComplete(IEnumerable<ElementData> elementGroup)
    {
        shuffledElements = elementGroup;
    }

    /// <summary>
    /// The pool supplies a payout view for the cell and goal. The amount is shown at the cell,
    /// centred for multi-cell sizes through convertToPosition.
    /// </summary>
    public void onElementPayout(int amount, GoalDescriptor goalDescriptor, CellRC rc, ElementSize? elementSize = null)
    {
        ElementPayoutView payoutView = elementPayoutPool.GetInstance(rc, goalDescriptor);
        if (payoutView != null)
        {
            Vector3 position = convertToPosition(rc, elementSize);
            payoutView.ShowAmount(amount, position);
        }
    }

    /// <summary>
    /// Hands changed data to the existing view. Tokens without a view are ignored.
    /// </summary>
    public void onElementChanged(ElementData elementData)
    {
        ElementViewAbstract elementView = GetElementView(elementData.token);
        if (elementView != null)
        {
            elementView.onChanged(elementData);
        }
    }

    public void SetElementTarget(Token elementToken, Token targetToken)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            elementView.SetTarget(targetToken);
        }
    }

    /// <summary>
    /// Does nothing without a view or a current objective view. Unlike ClearElement, it has no
    /// fallback.
    /// </summary>
    public void ThrowElementIntoGoal(Token elementToken, GoalData goalData)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null && ObjectiveAbstractView.current)
        {
            ObjectiveAbstractView.current.ThrowElementIntoGoal(elementView, goalData);
        }
    }

    #region Spread Elements

    /// <summary>
    /// Pairs spreadElements[i] with replaceElements[i], so replaceElements needs at least as many
    /// entries. Pairs whose target object is missing are skipped. Cactus spreads start from a fixed
    /// offset per index and are staggered 0.01 + 0.03i s (0.01, 0.04, 0.07). Geyser spreads start
    /// half a cell up-left after 0.75 s. All the flights run in parallel, and replaceCallBack runs
    /// after the longest one.
    /// </summary>
    public void SpreadElements(Token originToken, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack)
    {
        GameObject origin = getElement(originToken);
        if (origin != null && spreadElements != null && spreadElements.Count > 0 && replaceElements != null && replaceElements.Count > 0)
        {
            ElementViewAbstract elementView = origin.GetComponent<ElementViewAbstract>();
            Sequence sequence = DOTween.Sequence().Pause();

            for (int i = 0, len = spreadElements.Count; i < len; i++)
            {
                ElementData spreadElementData = spreadElements[i];
                GameObject replace = getElement(replaceElements[i]);
                if (replace != null && replace.gameObject != null)
                {
                    Vector3 originPosition = origin.transform.localPosition;
                    Vector3 directionOffset = new Vector3(0, 0);
                    float delay = 0;

                    if (elementView is ElementCactusView)
                    {
                        if (i == 0)
                        {
                            directionOffset = new Vector3(-9, 21.7f);
                        }
                        else if (i == 1)
                        {
                            directionOffset = new Vector3(23.1f, 13.6f);
                        }
                        else if (i == 2)
                        {
                            directionOffset = new Vector3(3.5f, -2.4f);
                        }
                        originPosition = origin.transform.localPosition + directionOffset;
                        delay = 0.01f + (i * 0.03f);
                    }
                    else if (elementView is ElementGeyserView)
                    {
                        originPosition = origin.transform.localPosition + new Vector3(-ViewConstant.GRID_CELL_SIZE.x * 0.5f, ViewConstant.GRID_CELL_SIZE.y * 0.5f);
                        delay = 0.75f;
                    }


                    Vector3 replacePosition = replace.transform.position;

                    sequence.Join(DOTween.Sequence().SetDelay(delay).Append(elementView is ElementGeyserView ? SpreadElementGeyser(spreadElementData, originPosition, replacePosition) : SpreadElement(spreadElementData, originPosition, replacePosition)));
                }
            }
            if (replaceCallBack != null)
            {
                sequence.AppendCallback(replaceCallBack);
            }
            sequence.Play();
        }
    }

    /// <summary>
    /// Gives the copy a fresh token so its view does not take the data's original token. The view
    /// is created under the grid's parent, not in a layer. It starts 12 units below the start point
    /// at 0.35 scale, hidden until the sequence plays, then flies and grows over 0.5 s and is
    /// deleted on arrival. Returns null if no view could be created.
    /// </summary>
    private Tween SpreadElement(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition)
    {
        Sequence sequence = null;
        startPosition = startPosition + (Vector3.down * 6);
        spreadElementData.token = Token.create();
        ElementViewAbstract elementView = CreateElement(spreadElementData, transform.parent);
        if (elementView != null && elementView.gameObject != null)
        {
            var go = elementView.gameObject;
            go.transform.localPosition = startPosition + new Vector3(0, -6);
            go.transform.localScale = new Vector3(0.35f, 0.35f, 1);
            go.SetActive(false);
            sequence = DOTween.Sequence()
                .AppendCallback(() =>
                {
                    go.SetActive(true);
                })
                .Append(go.transform.DOMove(endPosition, 0.5f).SetEase(Ease.InSine))
                .Join(go.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack))
                .AppendCallback(() =>
                {
                    DeleteElement(elementView);
                });
        }
        return sequence;
    }

    /// <summary>
    /// Keeps the data's own token. X moves linearly for 1 s, while Y rises 0.5 s to 2 units above
    /// the higher of the start and end heights and falls 0.5 s to the end. Example: start y 3 and
    /// end y 1 give a peak of 5. The start height is read when the tween is built.
    /// </summary>
    private Tween SpreadElementGeyser(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition)
    {
        Sequence sequence = null;
        startPosition = startPosition + (Vector3.down * 6);
        ElementViewAbstract elementView = CreateElement(spreadElementData, transform.parent);
        if (elementView != null && elementView.gameObject != null)
        {
            var go = elementView.gameObject;
            go.transform.localPosition = startPosition + new Vector3(0, -6);
            go.transform.localScale = new Vector3(0.35f, 0.35f, 1);
            go.SetActive(false);
            sequence = DOTween.Sequence()
                .AppendCallback(() =>
                {
                    go.SetActive(true);
                })
                .Append(go.transform.DOMoveX(endPosition.x, 1f))
                .Join(DOTween.Sequence()
                    .Append(go.transform.DOMoveY(Mathf.Max(go.transform.position.y, endPosition.y) + 2, 0.5f).SetEase(Ease.OutSine))
                    .Append(go.transform.DOMoveY(endPosition.y, 0.5f).SetEase(Ease.InSine))
                ) 
                .Join(go.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack))
                .AppendCallback(() =>
                {
                    DeleteElement(elementView);
                });
        }
        return sequence;
    }
    #endregion
    #region Set Element Position
    /// <summary>
    /// Moves the view into the layer of its current holder, sets its world position and makes it
    /// the first sibling in that layer.
    /// </summary>
    public void SetElementPosition(ElementViewAbstract elementView, Vector3 position)
    {
        if (elementView != null
            && elementView.transform != null)
        {
            GameObject gameObject = EnsureGridLayer(elementView.Holder.layer);
            if (gameObject != null)
            {
                elementView.transform.SetParent(gameObject.transform);
                elementView.transform.position = position;
                elementView.transform.SetAsFirstSibling();
            }
        }
    }
    #endregion
    /// <summary>
    /// Starts the cage's own destroy animation. Unknown tokens are ignored.
    /// </summary>
    public void DeleteCage(Token cageToken)
    {
        ElementViewAbstract cageView = GetElementView(cageToken);
        if (cageView != null)
        {
            cageView.startDestroying();
        }
    }

    private void SetYouWinVisible(bool value = true)
    {
        gYouWin.transform.localPosition = value ? Vector3.zero : vTextPosOutsideScreen;
    }

    private bool IsYouWinVisible()
    {
        return gYouWin.transform.localPosition == Vector3.zero;
    }

    /// <summary>
    /// Returns a wait that lasts while the banner sits at the origin. The banner grows to 1.4× over
    /// 0.3 s, plays its sound, holds for 0.3 s and shrinks for 0.3 s. Parking it at the end ends
    /// the wait, so a coroutine can yield the result to wait for the whole show.
    /// </summary>
    public CustomYieldInstruction ShowYouWin()
    {
        SetYouWinVisible();

        var yieldInstruction = new WaitWhile(IsYouWinVisible);

        DOTween.Sequence()
            .Append(gYouWin.transform.DOScale(Vector3.one * 1.4f, 0.3f).SetEase(Ease.OutBack))
            .AppendCallback(() =>
            {
                if (!AudioSFX.muted)
                {
                    sfxYouWin.Play();
                }

                DOTween.Sequence()
                    .SetDelay(0.3f)
                    .Append(gYouWin.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                    .AppendCallback(() =>
                    {
                        SetYouWinVisible(false);
                    });
            });

        return yieldInstruction;
    }

    /// <summary>
    /// The spider is released from the first plank, reparented to the grid root as the last
    /// sibling, moved over 0.5 s to the end plank and retained there, and then its token is
    /// reported complete. Nothing happens if either view is not a retaining view or nothing is
    /// released.
    /// </summary>
    public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken)
    {
        ElementRetainAbstractView leftElement = GetElementView(spiderPlankToken) as ElementRetainAbstractView;
        ElementRetainAbstractView endPlank = GetElementView(endPlankToken) as ElementRetainAbstractView;
        if (leftElement != null && endPlank != null)
        {
            ElementViewAbstract spider = leftElement.ReleaseElement();
            if (spider != null)
            {
                spider.transform.SetParent(transform);
                spider.transform.SetAsLastSibling();
                DOTween.Sequence()
                    .Append(spider.transform.DOMove(endPlank.transform.position, 0.5f))
                    .AppendCallback(() =>
                    {
                        endPlank.RetainElement(spider);
                        SetElementActionComplete(spider.Token);
                    });
            }
        }
    }

    /// <summary>
    /// Both elements grow 10% over 0.2 s, then the activator slides to the booster's local position
    /// over 0.25 s. The returned 0.45 s lets the caller wait for the animation. It returns 0 and
    /// animates nothing if either element is missing.
    /// </summary>
    public float AnimateCombiningOfBoosters(Token boosterToken, Token boosterActivatorToken)
    {
        float duration = 0f;

        GameObject booster = getElement(boosterToken);
        GameObject boosterActivator = getElement(boosterActivatorToken);
        if (booster != null && boosterActivator != null)
        {
            booster.transform.SetAsLastSibling();

            Sequence sequence = DOTween.Sequence().Pause();

            Tweener injection = booster.transform.DOScale(booster.transform.localScale * 1.1f, 0.2f);
            Tweener activation = boosterActivator.transform.DOScale(boosterActivator.transform.localScale * 1.1f, injection.Duration());
            Tweener positionTween = boosterActivator.transform.DOLocalMove(booster.transform.localPosition, 0.25f).SetEase(Ease.OutSine);

            sequence.Append(injection).Join(activation).Append(positionTween).Play();
            duration = sequence.Duration();
        }

        return duration;
    }

    /// <summary>
    /// A single static generator is shared by every call and every instance.
    /// </summary>
    private static System.Random rng = new System.Random();
    /// <summary>
    /// In-place Fisher–Yates shuffle. For 3 items, n becomes 2 and index 2 is swapped with a random
    /// k in 0..2, then n becomes 1 and index 1 is swapped with k in 0..1. Lists with 0 or 1 items
    /// stay unchanged.
    /// </summary>
    public static void ShuffleList(IList list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            object value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
	
    #region _ effect 1
    /// <summary>
    /// Collects the positions of targets that still have views. With none, the supercolor just
    /// grows, shrinks and is destroyed before onComplete. Otherwise the order is shuffled and a red
    /// glow plays while the supercolor spins. After it grows for 0.5 s, beams fire 0.08 s apart,
    /// each followed 0.3 s later by a hit effect. Example with 5 targets: beams at 0.5–0.82 s, the
    /// shrink starts at 1.2 s, and the glow stops with onComplete at 1.3 s.
    /// </summary>
    public void ShootRainbow(Token supercolorToken, List<Token> elementTokenList, TweenCallback onComplete)
    {
        ElementViewAbstract supercolorView = GetElementView(supercolorToken);
        Vector3 startPos = supercolorView.transform.position;

        List<Vector3> positionList = new List<Vector3>(elementTokenList.Count);
        foreach (Token token in elementTokenList)
        {
            Vector3? position = GetElementPosition(token);
            if (position != null)
            {
                positionList.Add(position.Value);
            }
        }

        if (positionList.Count == 0)
        {
            DOTween.Sequence()
            .Append(supercolorView.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack))
                .Append(supercolorView.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
                .OnComplete(() =>
                {
                    supercolorView.startDestroying();
                    if (onComplete != null) onComplete();
                });
            return;
        }

        ShuffleList(positionList);

        ParticleSystem ps = (ObjectPoolManager.instance.SpawnFromPool("ps-rainbow-glow", startPos)).GetComponent<ParticleSystem>();
        {
            var main = ps.main;
            main.startColor = Utils.GetElementColor(ElementColor.RED);
        }

        // This delay counts from the call, while the beam timings count from the end of the 0.5 s
        // growth.
        DOTween.Sequence()
        .SetDelay(positionList.Count * 0.08f + 0.9f)
        .AppendCallback(() =>
        {
            ps.Stop();
            DOTween.Sequence()
            .SetDelay(1f)
            .AppendCallback(() =>
            {
                ObjectPoolManager.instance.Recycle(ps.gameObject);
            });
            supercolorView.startDestroying();  
            if (onComplete != null) onComplete();
        });

        supercolorView.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
        // Spins -100° per second without end. The rotation stops only when DOKill runs after the
        // shrink, which also resets the rotation.
        supercolorView.transform.DORotate(new Vector3(0, 0, -100), 1, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        supercolorView.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                int i = -1;
                foreach (var endPos in positionList)
                {
                    i++;
                    DOTween.Sequence()
                    .SetDelay(i * 0.08F)
                    .AppendCallback(() =>
                    {
                        PsRainbowBeam psRainbowBeam = (ObjectPoolManager.instance.SpawnFromPool("ps-rainbow-beam", startPos)).GetComponent<PsRainbowBeam>();
                        psRainbowBeam.Init(endPos - startPos, Utils.GetElementColor(ElementColor.RED));

                        StartCoroutine(RainbowBeamCurve(psRainbowBeam.gameObject, psRainbowBeam.transform.position, endPos));
                        DOTween.Sequence()
                        .SetDelay(0.4f)
                        .AppendCallback(() =>
                        {
                            psRainbowBeam.DisableGlow();
                            DOTween.Sequence()
                            .SetDelay(1f)
                            .AppendCallback(() =>
                            {
                                ObjectPoolManager.instance.Recycle(psRainbowBeam.gameObject);
                            });
                        });
                    });

                    DOTween.Sequence()
                    .SetDelay(i * 0.08F + 0.3f)
                    .AppendCallback(() =>
                    {
                        ObjectPoolManager.instance.SpawnFromPool("ps-rainbow-hit", endPos);
                    });
                }

                DOTween.Sequence()
                .SetDelay(positionList.Count * 0.08f + 0.3f)
                .Append(supercolorView.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
                .AppendCallback(() =>
                {
                    supercolorView.transform.DOKill();
                    supercolorView.transform.DORotate(Vector3.zero, 0);
                });
            });
    }

    /// <summary>
    /// Moves a beam along a quadratic Bézier curve for 0.4 s and then snaps it to the end. The
    /// control point is 30% of the way along the line, pushed sideways by 0.3 × the distance.
    /// Example: start (0,0) and end (10,0) give base (3,0), perpendicular (0,1) and control (3,3),
    /// so the beam bows left of its travel direction.
    /// </summary>
    IEnumerator RainbowBeamCurve(GameObject gBeam, Vector3 startPos, Vector3 endPos)
    {
        float duration= 0.4F, startedTime = Time.time;

        Vector3 controlPos = (0.7f * startPos) + (0.3f * endPos);
        Vector3 orgControlPos = controlPos;
        float magnitude = 0.3f * Vector3.Distance(startPos, endPos);
        {
            Vector3 ortho = new Vector3(startPos.y - endPos.y, endPos.x - startPos.x);
            controlPos = orgControlPos + magnitude * ortho.normalized;
        }

        while (true)
        {
            if (Time.time - startedTime >= duration)
            {
                gBeam.transform.position = endPos;
                break;
            }

            gBeam.transform.position = Utils.CalculateQuadraticBezierPoint(startPos, controlPos, endPos, (Time.time - startedTime) / duration);
            yield return null;
        }
    }

    #endregion _ effect 1

	#region Flyer Booster
    /// <summary>
    /// The first flyer is lifted to the top. A second booster, if any, slides onto it over 0.25 s
    /// and is destroyed on arrival unless it is itself a flyer. Then one flyer is launched per
    /// target cell: the first flyer, then the second booster's flyer view, then new pooled flyers
    /// at the start point, all at the same sibling slot. So a second target relies on boosterToken
    /// naming a flyer. Each flyer reports onComplete with its own cell.
    /// </summary>
    public void AnimateBoosterFlyer(Token flyerToken, Token boosterToken, IEnumerable<CellHolder> defeatCellHolderCollection, TweenCallback onHitNearestCells, TweenCallback onTakeoff, TweenCallback<CellHolder> onComplete)
    {
        Sequence sequence = DOTween.Sequence().Pause();
        ElementBombFlyerView flyer = GetElementView(flyerToken) as ElementBombFlyerView;
        Vector3 startPosition = flyer.transform.position;
        flyer.transform.SetAsLastSibling();
        flyer.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);

        ElementBombFlyerView secondFlyer = null;
        ElementViewAbstract secondBooster = GetElementView(boosterToken);
        if (secondBooster != null)
        {
            secondFlyer = secondBooster as ElementBombFlyerView;
            secondBooster.transform.SetAsFirstSibling();
            secondBooster.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);

            Tweener moveAnimation = secondBooster.transform.DOMove(startPosition, 0.25f);
            if (secondFlyer == null)
            {
                moveAnimation.OnComplete(() =>
                {
                    secondBooster.startDestroying();
                });
            }

            sequence.Append(moveAnimation);
        }

        sequence.AppendCallback(() =>
        {
            int siblingIndex = 0;
            for (int i = 0, len = defeatCellHolderCollection.Count(); i < len; ++i)
            {
                if (i == 0)
                {
                    flyer.transform.SetAsLastSibling();
                    siblingIndex = flyer.transform.GetSiblingIndex();
                }
                else if (i == 1)
                {
                    flyer = secondFlyer;
                    flyer.transform.SetSiblingIndex(siblingIndex);
                }
                else
                {
                    flyer = GetElementInstance(ElementType.BOOSTER_FLYER, GetTopLayer()) as ElementBombFlyerView;
                    flyer.init(new ElementData());
                    flyer.transform.position = startPosition;
                    flyer.transform.SetSiblingIndex(siblingIndex);
                }

                CellHolder defeatCellHolder = defeatCellHolderCollection.ElementAt(i);
                Vector3 endPosition = convertToPosition(defeatCellHolder);
                StartCoroutine(flyer.StartFlying(i, len, endPosition, onHitNearestCells, onTakeoff, () => {
                    onComplete(defeatCellHolder);
                }));
            }
        });

        sequence.Play();
    }
    #endregion Flyer Booster

    /// <summary>
    /// Every pooled view gets a reference back to this grid before it is used.
    /// </summary>
    private ElementViewAbstract GetElementInstance(ElementType elementType, Transform parent)
    {
        ElementViewAbstract elementView = elementPool.getInstance(elementType, parent);
        if (elementView != null)
        {
            elementView.SetGrid(this);
        }
        return elementView;
    }

    /// <summary>
    /// Sets the view's active status. Unknown tokens are ignored.
    /// </summary>
    public void SetElementStatusActive(Token elementToken, bool value = true)
    {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            elementView.SetStatusActive(value);
        }
    }

    /// <summary>
    /// Single place where this view reports a finished element action to the response command,
    /// which the animation callbacks rely on.
    /// </summary>
    public void SetElementActionComplete(Token elementToken)
    {
        elementResponseCommand.SetElementActionComplete(elementToken);
    }
}
