/*
 * Level screen header. On Start it shows the stored room capture as the background and the
 * player's level number. Releasing the R key replays the level, and the rollback button opens the
 * quit-level popup.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using TMPro;

[RequireComponent (typeof (Canvas))]
public class HDLevelView : View {
    public TextMeshProUGUI levelText;

    [SerializeField]
    private RawImage background;

    [SerializeField]
    private Button LevelRollbackButton;

    [Inject]
    public ModelInterface modelInterface {
        set;
        get;
    }

    [Inject]
    public PopupCommand popupCommand { get; set; }

    [Inject]
    public Player player { get; set; }

    public void OnLevelRollbackButtonClicked() {
        popupCommand.Open (PopupType.QUIT_LEVEL, null);
    }

    // -------- View lifecycle -------- //

    protected override void Start () {
        base.Start();

        if (background != null) {
            // This is skipped when no background image is assigned.
            background.texture = HDGlobal.RoomCapture;
        }

        levelText.text = player.LevelNumber.ToString ();
    }

    void Update () {
        // Checked every frame, and the replay fires on key release rather than on press.
        if (Input.GetKeyUp (KeyCode.R)) {
            modelInterface.replayLevel ();
        }
    }

    // --------------------------------- //

}
