/*
 * Scene root for the match game. Awake creates the MatchGameContext for this view, Start scales
 * the grid object by ViewConstant.GRID_SCALE, and the settings-home action opens the quit-level
 * popup. LoadScene loads the scene asynchronously by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using strange.extensions.context.impl;

public sealed class MatchGameRoot : ContextView
{
    public const string SCENE = "match-game";

    [SerializeField]
    private GameObject gGrid;

    [Inject]
    public Player player { get; set; }

    [Inject]
    public PopupCommand popup { get; set; }

    public static void LoadScene()
    {
        SceneManager.LoadSceneAsync(SCENE);
    }

    void Awake()
    {
        context = new MatchGameContext(this);
    }

    void Start()
    {
        gGrid.transform.localScale = Vector3.one * ViewConstant.GRID_SCALE;
    }


    #region GameMenuView
    public void OnSettingsMenuHome()
    {
        popup.Open(PopupType.QUIT_LEVEL, null);
    }
    #endregion
}
