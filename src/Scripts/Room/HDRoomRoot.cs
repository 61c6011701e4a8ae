/*
 * Runs the room scene. It loads a room prefab from Resources for the inventory taken from
 * HDGlobal.NextRoom or from the player's current room number. It pairs each inventory item with an
 * HDRoomStuffView found under this object and restores purchase and variant state from a binary
 * save file kept per room. Mouse clicks in Update are hit-tested to find the topmost stuff view,
 * and SetMode then moves between GENERAL, PRICE_LIST and STUFF_BROWSER, spending coins, saving the
 * room and advancing the room tutorial. Start must call LoadRoom before it picks the tutorial step
 * and calls SetMode, because both read roomStuffViewList, which only OpenPlayerStuff fills.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Controls HD rooms
/// </summary>
public sealed class HDRoomRoot : strange.extensions.context.impl.ContextView, ObserverInterface
{
    /* ********************************** SIGLETON ********************** */
    public static HDRoomRoot instance { get; private set; }

    // MARK: Intance methods
    #region Instance methods
    /* *************************** STRANGE ************************************ */
    [Inject] public Player              player          { get; set; }
    [Inject] public NextActionCommand   nextActionCommand { get; set; }
    [Inject] public StatsManager        statsManager { get; set; }
    [Inject] public PopupCommand        popup { get; set; }
    [Inject] public PlayerGems          playerGems { get; set; }
    [Inject] public PlayerLife          playerLife { get; set; }

    /* *********************************** CONSTS **************************** */
    public const string SCENE                   = "room";
    /// <summary>
    /// Formatted with roomInventory.name and combined with the "prefab/room" folder in LoadRoom, so
    /// an inventory named "kitchen" loads the Resources prefab "room-kitchen" from that folder.
    /// </summary>
    private const string ROOM_PREFAB_FORMAT     = "room-{0}";
    /// <summary>
    /// GetPlayerStuffSaveFilename swaps this extension for the room number, so room 3 is saved as
    /// "playerroom.3" in Application.persistentDataPath.
    /// </summary>
    private const string PLAYER_ROOM_SAVE_FILENAME = "playerroom.save";

    /* *********************************  INSPECTOR FIELDS  ****************** */
    [SerializeField]
    private InputField  levelInput;
    [SerializeField]
    private GameObject[] autoDeactivatingGameObjects;

    [SerializeField]
    private AudioSource bgmRoom;

    /// <summary>
    /// Source of the stuff list, star stuff, reward, icons and maxPurchases; assigned by LoadRoom
    /// and null before it.
    /// </summary>
    private RoomInventory roomInventory;

    /// <summary>
    /// LoadRoom destroys any existing instance and replaces it with the newly instantiated room
    /// prefab.
    /// </summary>
    [SerializeField]
    private GameObject roomInstance;
    
    [SerializeField]
    private HDStuffPriceLabel stuffPriceLabel;

    [SerializeField]
    private HDStuffBrowser stuffBrowser;

    [SerializeField]
    private HDPlayerAssetsView playerAssets;

    /// <summary>
    /// Active objects on these layers are hidden while CoroutineLevelPlay captures the room and are
    /// shown again right after.
    /// </summary>
    [SerializeField]
    private LayerMask nonCapturableLayerMask;

    [SerializeField]
    private HDStuffSetToggleView stuffSetToggle;

    [SerializeField]
	private HDTutorialRoom tutorial;

    [SerializeField]
    private GameObject levelPlayButton;
    [SerializeField]
    private GameObject homeListButton;
    [SerializeField]
    private TextMeshProUGUI levelText;
    [SerializeField]
    private HDLevelPlayHint levelPlayHint;
    [SerializeField]
    private GameObject mapOpenButton;

	[SerializeField]
    private HDCoinsFlySimple coinsFlySimple;

    [SerializeField]
    private HDLevelRewardPanel levelRewardPanel;

    [SerializeField]
    private HDRadialProgressBar progressBar;
    [SerializeField]
    private HDProgressStarFlight progressStarFlight;

    /* *********************------------- NON-INSPECTOR FIELDS  --------------********************* */
    private HDRoomStuffView starStuffView;

    /// <summary>
    /// Views of available inventory items in sorted inventory order, rebuilt by OpenPlayerStuff;
    /// the star stuff view is kept apart in starStuffView and never appears here.
    /// </summary>
    private List<HDRoomStuffView> roomStuffViewList;
    
    private Camera mainCamera;

    private Canvas mainCanvas;
    
    /// <summary>
    /// Static so the static RoomIsComplete can build file names; set lazily on the first call to
    /// GetPlayerStuffSaveFilename.
    /// </summary>
    private static string playerStuffSavePath;
    /// <summary>
    /// Save file of the room currently shown; set by LoadRoom once the room prefab is instantiated.
    /// </summary>
    private string playerStuffSaveFilename;

    /// <summary>
    /// Null until the first SetMode call, which makes ModeIs return false and forces the GENERAL
    /// branch to run.
    /// </summary>
    private Mode? currentMode;

    private AudioSFX clickSFX;

    private LevelReward levelReward;

    private bool currentRoomIsComplete;

    /// <summary>
    /// The view open in the stuff browser and the variant it showed when the browser opened;
    /// OnStuffBrowserActive restores that variant on close unless AcceptStuffChanges cleared it.
    /// </summary>
    private HDRoomStuffView currentStuffView;
    private int? savedStuffVariant;

    /// <summary>
    /// One-shot flag: the first enabling pass of SetPurchaseEnabled builds a selector highlight
    /// sequence and clears it.
    /// </summary>
    private bool highlightStuffSelectors = true;

    //  MARK: HDRoomRoot()
    public HDRoomRoot() : base()
    {
        roomStuffViewList           = new List<HDRoomStuffView>(15);

        // Fixed reward: the panel appears once the last played level reaches 500, and the popup
        // appears once it passes 550; claiming gives 20 gems and 2 boosters.
        levelReward                 = new LevelReward();
        levelReward.noticeLevel     = (LevelNumber)500;
        levelReward.targetLevel     = (LevelNumber)550;
        levelReward.reward          = new Reward() { gems = 20, boosters = 2 };
    }

    public static void LoadScene()
    {
        SceneManager.LoadSceneAsync(SCENE);
    }

    public void IncreaseMoreCoins()
    {
        // Adds 1000 coins and refreshes the counters.
        player.Coins += 1000;
        UpdatePlayerAssets();
    }
    
    public void IncreaseMoreGems()
    {        
        player.Gems += 1000;
    }

    public void SetFullLife()
    {
        // Sets 5 lives, refreshes life state and redraws the counters.
        player.Lives = 5;
        player.RefreshLife(true);
        UpdatePlayerAssets();
    }



    //  MARK: Awake()
    private Dictionary<Transform, string> siblingPathByTransformMap = new Dictionary<Transform, string>( 10 );

    private void Awake()
    {
        // Only the first instance becomes the static instance; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }

        // DOTween is configured before the context and any UI code can create tweens.
        InitializeDOTween();

        context = new RoomContext(this);
        // statsManager is used right after the context is constructed, so the injected properties
        // are expected to be set by then.
        statsManager.logLogin();

        mainCamera = Camera.main;
        // The canvas is found by tag; if it is missing, mainCanvas stays null and SnapshotRoom
        // returns no texture.
        GameObject mainCanvasObject = GameObject.FindGameObjectWithTag("MainCanvas");
        if (mainCanvasObject != null)
        {
            mainCanvas = mainCanvasObject.GetComponent<Canvas>();
        }

        if (stuffSetToggle != null)
        {
            stuffSetToggle.OnToggle(OnStuffSetToggle);
        }

        // The play button is shown only from the PLAY_LEVEL step onward, comparing the steps by
        // their integer values.
        tutorial.OnStep((int step) =>
        {
            levelPlayButton.SetActive(step >= (int)HDTutorialRoom.Step.PLAY_LEVEL);
        });

        clickSFX = AudioSFX.Find(SFX.Type.BUTTON_CLICKED);
        levelRewardPanel.SetLevelReward(levelReward);

        // Players whose last played level is below 2 do not get the home list button.
        if ((int)player.LastPlayedLevelNumber < 2)
        {
            homeListButton.SetActive(false);
        }

        UpdateControls();
    }

    /// <summary>
    /// Getters that read roomInventory, so they need LoadRoom to have found an inventory.
    /// </summary>
    public Reward GetRoomReward()
    {
        return roomInventory.reward;
    }

    public Sprite GetHouseIcon()
    {
        return roomInventory.houseIcon;
    }
    
    public Sprite GetClientAvatar()
    {
        return roomInventory.clientAvatar;
    }
    
    /// <summary>
    /// Pays the room reward only once per room number: gems always, and PRE_LEVEL_STRIPE_BOMBS
    /// boosters only when the count is positive, then marks the room as claimed.
    /// </summary>
    public void ClaimRoomReward()
    {
        if (!player.RoomRewardIsClaimed(player.CurrentRoomNumber))
        {
            player.Gems += roomInventory.reward.gems;
            if (roomInventory.reward.boosters > 0)
            {
                player.AddBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, roomInventory.reward.boosters);
            }

            player.SetRoomRewardClaimed(player.CurrentRoomNumber);
        }
    }
    
    public void PlayClickSFX()
    {
        if (clickSFX)
        {
            clickSFX.PlaySound();
        }
    }

    /// <summary>
    /// Reads the room's save file and counts purchased entries in stuffMap; the room is complete
    /// when that count equals the inventory's stuff count. For example, 10 listed items with 10
    /// purchased entries gives true. A null inventory or a missing or unreadable save gives false,
    /// and the separately stored starStuff is not counted.
    /// </summary>
    public static bool RoomIsComplete(RoomInventory roomInventory)
    {
        bool result = false;
        if (roomInventory != null)
        {
            string playerStuffSaveFilename = GetPlayerStuffSaveFilename(roomInventory.GetRoomNumber());
            HDPlayerRoom playerRoom = LoadPlayerStuff(playerStuffSaveFilename);
            if (playerRoom != null)
            {
                int totalPurchased = 0;
			    foreach (KeyValuePair<string,HDPlayerRoom.Stuff> entry in playerRoom.stuffMap)
			    {
    				if (entry.Value.isPurchased)
    				{
    				    totalPurchased++;
    				}
			    }

			    result = totalPurchased == roomInventory.stuffList.Count;
            }
        }

        return result;
    }

    public static bool RoomIsComplete(int roomNumber)
    {
        // Loads the inventory through HDMapRoot and applies the check above.
        return RoomIsComplete(HDMapRoot.LoadRoomInventory(roomNumber));
    }

    public void OpenMap()
    {
        HDMapRoot.LoadScene();
    }

    /// <summary>
    /// When the browser closes, the variant saved on opening is shown again, which drops an
    /// unaccepted preview, and then room completion is rechecked.
    /// </summary>
    public void OnStuffBrowserActive(bool active)
    {
        if (!active)
        {
            if (currentStuffView != null && savedStuffVariant != null)
            {
                currentStuffView.SetVariantActive(savedStuffVariant.Value, true);
                savedStuffVariant = null;
            }
            
            ValidateCurrentRoom();
        }
    }

    /// <summary>
    /// Builds a name path from the root down; for example, "Lamp" under "Room" under "Root" gives
    /// Root, Room and Lamp joined with the platform path separator. A null node gives an empty
    /// string.
    /// </summary>
    public static string GetPath(Transform node)
    {
		string result = string.Empty;
		if (node != null)
		{
			result = node.name;
			while (node.parent != null)
			{
                node = node.parent;
				result = System.IO.Path.Combine(node.name, result);
			}
		}

		return result;
   	}

   	/// <summary>
   	/// Builds the same kind of path from sibling indices padded to three digits; indices 0, 2 and
   	/// 11 from the root down give "000", "002" and "011" joined with the separator. Padding keeps
   	/// every segment the same width, so comparing the strings follows hierarchy order for indices
   	/// below 1000, with a node's descendants sorting after the node.
   	/// </summary>
   	public static string BuildSiblingPath(Transform node)
   	{
		string result = string.Empty;
		if (node != null)
		{
			int i = node.GetSiblingIndex();
			result = i.ToString("D3");
			while (node.parent != null)
			{
                node = node.parent;
                string s = node.GetSiblingIndex().ToString("D3");
				result = System.IO.Path.Combine(s, result);
			}
		}
		return result;
   	}

   	/// <summary>
   	/// Computes the path with BuildSiblingPath and records it in siblingPathByTransformMap under
   	/// the transform.
   	/// </summary>
   	private string GetSiblingPath(Transform node)
   	{
       	string result = string.Empty;
       	if (!siblingPathByTransformMap.TryGetValue(node, out result) || !String.IsNullOrEmpty(result))
       	{
			result = BuildSiblingPath(node);
           	siblingPathByTransformMap[node] = result;
       	}
        
		return result;
  	}

    private bool ModeIs(Mode theMode)
    {
        // False while currentMode is still null.
        return currentMode != null && currentMode == theMode;
    }

    /// <summary>
    /// Opens the browser only for purchased stuff; it turns off purchase selectors and remembers
    /// the current variant so the choice can be rolled back.
    /// </summary>
    private void OpenStuffBrowser(HDRoomStuffView roomStuffView)
    {
        if (roomStuffView.GetPurchased())
        {
            currentMode = Mode.STUFF_BROWSER;
            SetPurchaseEnabled(false);
            currentStuffView = roomStuffView;
            savedStuffVariant = roomStuffView.GetVariant();
            stuffBrowser.Open(roomStuffView);
        }
    }
    
    public void SetMode(Mode newMode, HDRoomStuffView roomStuffView = null)
    {
        switch (newMode)
        {
            case Mode.PRICE_LIST: // products list
            {
                // Star stuff is granted without a price: it is marked purchased, shows variant 0
                // and loses its purchase selector, the room is saved, and the mode returns to
                // GENERAL.
                if (roomStuffView != null && roomStuffView.IsStarStuff())
                {
                    roomStuffView.SetPurchased();
                    roomStuffView.SetVariantActive(0, true);
                    roomStuffView.SetPurchaseEnabled(false);
                    StartCoroutine(CoroutinePlayerRoomSave());
                    SetMode(Mode.GENERAL);
                    break;
                }
                
                // The price label opens only after a mode has been set, outside the browser, while
                // the level-play hint is hidden, and for unpurchased stuff.
                if (currentMode != null && currentMode != Mode.STUFF_BROWSER && !levelPlayHint.GetActive() && !roomStuffView.GetPurchased())
                {
                    currentMode = newMode;                
                    stuffPriceLabel.Open(roomStuffView);
                    tutorial.SetStep(HDTutorialRoom.Step.BUY_STUFF);
                }
    
                break; 
            }
            // In order: star stuff closes everything, purchased stuff opens the browser,
            // affordable stuff is bought, and anything else shows the level-play hint.
            case Mode.STUFF_BROWSER: // HD browser
            {
                if (roomStuffView.IsStarStuff() == true)
                {
                    SetMode(Mode.GENERAL);
                }
                else if (roomStuffView.GetPurchased())
                {
                    OpenStuffBrowser(roomStuffView);
                }
                else if (roomStuffView.GetPrice() <= player.Coins)
                {
                    // Coins are taken before the view is marked purchased, and the counters are
                    // redrawn right away.
                    player.Coins -= roomStuffView.GetPrice();
                    UpdatePlayerAssets();
                    roomStuffView.SetPurchased();

                    // Purchase order 2 logs CONVERSION_START_ROOM_1, order 3 logs the enum value
                    // one above it, and so on; orders 1 and below log nothing.
                    int order = roomStuffView.GetStuffOrder();
                    if (order > 1)
                    {
                        statsManager.logConversion(StatsManager.StatsConversions.CONVERSION_START_ROOM_1 + order - 2);
                    }
                    // The save runs on the next frame through the coroutine, after the purchase
                    // flag set above.
                    StartCoroutine(CoroutinePlayerRoomSave());
                    tutorial.PassStep(HDTutorialRoom.Step.BUY_STUFF);
                    statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_STEP_2);
					// The tutorial stays off while the coins fly and is turned back on in the
					// animation callback, which is also where the browser opens, so the browser
					// only appears after the animation ends.
					tutorial.SetEnabled(false);
                    stuffPriceLabel.Close();

					coinsFlySimple.PlayAnimation(roomStuffView.GetSelectorPosition(), () =>
                    {
						roomStuffView.HighlightSelector();
						OpenStuffBrowser(roomStuffView);
						tutorial.SetEnabled(true);
					});
                }
                else
                {
                    // Too few coins: the hint is shown. While it is active, Update ignores clicks
                    // and PRICE_LIST does not open.
                    levelPlayHint.SetEnabled(true);
                }
            }
                break;
            case Mode.GENERAL: // close any
            default:
                // Acts only on an actual change of mode or on the first call; it closes the hint,
                // browser and price label and turns purchase selectors back on.
                if(currentMode == null || newMode != currentMode)
                {
                    currentMode = newMode;
					levelPlayHint.SetEnabled(false);
                    stuffBrowser.Close();
                    stuffPriceLabel.Close();
                    
                    SetPurchaseEnabled(true);
                }
            break;
        }
    }

    /// <summary>
    /// Walks roomStuffViewList in order and stops once maxPurchases views have returned true from
    /// their own SetPurchaseEnabled. With maxPurchases 2 and three views that all return true, only
    /// the first two are changed.
    /// </summary>
    private void SetPurchaseEnabled(bool value = true)
    {
        DG.Tweening.Sequence sequence = null;

        // Only the first enabling pass builds a sequence: a 0.3 second pause, then each enabled
        // selector's highlight appended, so they play one after another.
        if (highlightStuffSelectors)
        {
            if (value)
            {
                sequence = DOTween.Sequence();
                highlightStuffSelectors = false;
                sequence.PrependInterval(0.3f);
            }
        }

        int purchaseCounter = 0;
        int purchasedCounter = 0;
        
        foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
        {
            if (purchaseCounter >= roomInventory.maxPurchases)
            {
                break;
            }

			HDRoomStuffView dependentRoomStuffView = null;
            // When enabling, a view naming a dependent stuff is skipped if that stuff is in the
            // list but not yet purchased; a name missing from the list does not block it.
            if (value)
            {
				string dependentStuffName = roomStuffView.GetDependentStuffName();
				if (!String.IsNullOrEmpty(dependentStuffName))
				{
	                foreach (HDRoomStuffView info in roomStuffViewList)
	                {
		                if (dependentStuffName == info.GetName())
		                {
			                dependentRoomStuffView = info;
			                break;
		                }
	                }
	            }

			}

			if ( !value || dependentRoomStuffView == null || dependentRoomStuffView.GetPurchased())
			{
				if (roomStuffView.SetPurchaseEnabled(value))
                {
                    ++purchaseCounter;

                    if (sequence != null)
                    {
                        Tweener tweener = roomStuffView.HighlightSelector();
                        if (tweener != null)
                        {
                            sequence.Append(tweener);
                        }
                    }
                }
			}
            
            purchasedCounter += roomStuffView.GetPurchased() ? 1: 0;
        }
    }

    /// <summary>
    /// Returns the first non-null view whose GetName matches, or null for a null or empty array or
    /// no match.
    /// </summary>
    private HDRoomStuffView FindRoomStuffView(string name, HDRoomStuffView[] array)
    {
        HDRoomStuffView result = null;
        if (array != null && array.Length > 0)
        {
            foreach (HDRoomStuffView stuffView in array)
            {
                if (stuffView != null && name == stuffView.GetName())
                {
                    result = stuffView;
                    break;
                }
            }
        }

        return result;
    }

    public void AcceptStuffChanges(HDRoomStuffView roomStuffView)
    {
        if (roomStuffView != null && roomStuffView.GetPurchased())
        {
            // Cleared before the mode changes, so closing the browser keeps the accepted variant
            // instead of restoring the old one.
            savedStuffVariant = null;
            StartCoroutine(CoroutinePlayerRoomSave());
			tutorial.PassStep(HDTutorialRoom.Step.ACCEPT_STUFF_VARIANT);
			statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_STEP_4);
            SetMode(Mode.GENERAL);

            // The rate prompt is considered only until it has been shown once.
            if (!player.HasRateUsShowed)
            {
                CheckRateUsNeedToShow(roomStuffView);
            }
        }
    }
    
    private void CheckRateUsNeedToShow(HDRoomStuffView roomStuffView)
    {
        // Compares the GameObject name rather than GetName: the prompt opens for Sofa in room 2,
        // or for any accepted stuff in rooms above 2, and is then flagged as shown.
        if ((roomStuffView.name == "Sofa" && player.CurrentRoomNumber == 2) || player.CurrentRoomNumber > 2)
        {
            popup.Open(PopupType.RATE_US, null);
            player.RateUsShowed();
        }
    }

    /// <summary>
    /// Renders the main camera into a RenderTexture the size of the canvas pixel rect, then reads
    /// it back into an RGB24 texture without mipmaps. Returns null when the camera or canvas is
    /// missing.
    /// </summary>
    private Texture2D SnapshotRoom()
    {
        Texture2D texRoomCapture = null;

        if (mainCamera != null && mainCanvas != null)
        {
            RenderTexture renderTexture = new RenderTexture((int)(mainCanvas.pixelRect.width), (int)(mainCanvas.pixelRect.height), 24);
            mainCamera.targetTexture = renderTexture;
            mainCamera.Render();

            // ReadPixels reads from RenderTexture.active, so the render target must be made active
            // before reading.
            RenderTexture.active = renderTexture;
            if (RenderTexture.active != null)
            {
                texRoomCapture = new Texture2D((int)(mainCanvas.pixelRect.width), (int)(mainCanvas.pixelRect.height), TextureFormat.RGB24, false);
                texRoomCapture.ReadPixels(mainCanvas.pixelRect, 0, 0);
                texRoomCapture.Apply();

                RenderTexture.active = null;
                mainCamera.targetTexture = null;
                Destroy(renderTexture);
            }
        }

        return texRoomCapture;
    }
    
    /// <summary>
    /// Hides active objects on nonCapturableLayerMask layers, waits for the end of the frame,
    /// stores a room snapshot in HDGlobal.RoomCapture and shows those objects again. Only objects
    /// this coroutine hid are reactivated.
    /// </summary>
    private IEnumerator CoroutineLevelPlay(int levelNumber)
    {
        List<GameObject> nonCapturableGameObjects = new List<GameObject>(10);
        UnityEngine.Object[] gameObjectArray = GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in gameObjectArray)
        {
            // Layer bit test: an object on layer 5 is hidden when the mask has bit value 32 set.
            if ((nonCapturableLayerMask & (1 << gameObject.layer)) > 0 && gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                nonCapturableGameObjects.Add(gameObject);
            }
        }

        yield return new WaitForEndOfFrame();

        HDGlobal.RoomCapture = SnapshotRoom();

        foreach (GameObject gameObject in nonCapturableGameObjects)
        {
            gameObject.SetActive(true);
        }
        
        // The player's level is changed and the detail popup opens only if the level config loads
        // for this level and the player's test group.
        bool levelDataIsLoaded = HDGlobal.LevelConfig.Load((LevelNumber)levelNumber, player.GetTestGroup());
        if (levelDataIsLoaded)
        {
            player.LevelNumber = (LevelNumber)levelNumber;
            popup.Open(PopupType.LEVEL_DETAIL, null);
        }
    }

    public void SetRoomUnlocked()
    {
        // Saves 4 as the highest unlocked room.
        player.SaveMaxUnlockedRoom(4);
    }

    public void ShowRoomList()
    {
        SetMode(Mode.GENERAL);
        popup.Open(PopupType.ROOM_LIST, null);
    }

    public void OnLevelPlayClick()
    {
        SetMode(Mode.GENERAL);

        int levelNumber = (int)player.LastPlayedLevelNumber;
        int inputLevelNumber;
        // For example, an input of "12" plays level 12, while "0", "-3" or non-numeric text keeps
        // the last played level.
        if (levelInput != null && int.TryParse(levelInput.text, out inputLevelNumber) && inputLevelNumber > 0)
        {
            levelNumber = inputLevelNumber;
        }
        
        tutorial.PassStep(HDTutorialRoom.Step.PLAY_LEVEL);
        statsManager.logConversion(StatsManager.StatsConversions.FINISH_LEVEL_1);
        StartCoroutine(CoroutineLevelPlay(levelNumber));
    }

    public void OnGemAddClick()
    {
		popup.Open(PopupType.GEM_SHOP, null);
    }

    public void OnLivesAddClick()
    {
		popup.Open(PopupType.LIFE_SHOP, null);
    }

    /// <summary>
    /// Writes one entry per view in roomStuffViewList, keyed by name, so a duplicate name would
    /// make Dictionary.Add throw. While the tutorial is active, only Sofa is in that list. Star
    /// stuff is stored in its own field.
    /// </summary>
    private HDPlayerRoom CreatePlayerRoomSave()
    {
        HDPlayerRoom playerRoom = new HDPlayerRoom();
        foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
        {
            HDPlayerRoom.Stuff stuff = new HDPlayerRoom.Stuff();
            stuff.name = roomStuffView.GetName();
            stuff.optionIndex = roomStuffView.GetVariant();
            stuff.isPurchased = roomStuffView.GetPurchased();
            playerRoom.stuffMap.Add(stuff.name, stuff);
        }

        if (starStuffView != null)
        {
            HDPlayerRoom.Stuff stuff = new HDPlayerRoom.Stuff();
            stuff.name = starStuffView.GetName();
            stuff.optionIndex = starStuffView.GetVariant();
            stuff.isPurchased = starStuffView.GetPurchased();
            playerRoom.starStuff = stuff;
        }

        return playerRoom;
    }
    
    /// <summary>
    /// Waits one frame, then builds the save from the views' state at that moment and overwrites
    /// the room's save file with a BinaryFormatter.
    /// </summary>
    private IEnumerator CoroutinePlayerRoomSave()
    {
        yield return null;

        HDPlayerRoom playerRoom = CreatePlayerRoomSave();
        if (playerRoom != null)
        {
            FileStream fileStream = File.Create(this.playerStuffSaveFilename);
            if (fileStream != null)
            {
			    BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, playerRoom);
				fileStream.Close();
            }
        }
    }
    
    /// <summary>
    /// Returns null when the file is missing or fails to deserialize; the exception is logged and
    /// the stream is closed in both cases.
    /// </summary>
    private static HDPlayerRoom LoadPlayerStuff(string stuffSaveFilename)
    {
        HDPlayerRoom playerRoom = null;
        if (File.Exists(stuffSaveFilename))
        {
            FileStream fileStream = File.Open(stuffSaveFilename, FileMode.Open);
            if (fileStream != null)
            {
                try
                {
    				BinaryFormatter binaryFormatter = new BinaryFormatter();
    				playerRoom = (HDPlayerRoom)binaryFormatter.Deserialize(fileStream);
                }
                catch (Exception exception)
                {
                    playerRoom = null;
                    Debug.LogException(exception);
                }
                
				fileStream.Close();
            }
        }

        return playerRoom;
    }

    private bool PlayerStuffIsEnabled()
    {
        // True only when a toggle exists and its index is negative, meaning the player's own stuff
        // is shown rather than a preset set; Update ignores clicks otherwise.
        return stuffSetToggle != null && stuffSetToggle.GetIndex() < 0;
    }
    
    private void OnStuffSetToggle(int stuffSetIndex)
    {
        // A non-negative index closes the panels and shows that variant index on every view as a
        // preview; a negative index reloads the player's saved stuff.
        if (stuffSetIndex >= 0)
        {
            SetMode(Mode.GENERAL);
            foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
            {
                if (roomStuffView != null)
                {
                    roomStuffView.SetVariantActive(stuffSetIndex, true);
                }
            }
        }
        else
        {
            OpenPlayerStuff();
        }
    }
    
    private static string GetPlayerStuffSaveFilename(int roomNumber)
    {
        if (String.IsNullOrEmpty(playerStuffSavePath))
        {
            // Built once from persistentDataPath and then reused for every room.
            playerStuffSavePath = Path.Combine(Application.persistentDataPath, PLAYER_ROOM_SAVE_FILENAME);
        }

        return Path.ChangeExtension(playerStuffSavePath, roomNumber.ToString());
    }

    public void LoadRoom()
    {
        if (HDGlobal.NextRoom != null)
        {
            // A room queued in HDGlobal.NextRoom wins over the saved room number; the queue is
            // cleared at the end even when loading fails.
            roomInventory = HDGlobal.NextRoom;
        }
        else
        {
            roomInventory = HDMapRoot.LoadRoomInventory(player.CurrentRoomNumber);
        }

        // Unity's object bool check: this is false for a null or destroyed inventory.
        if (roomInventory)
        {
            // Sorted before OpenPlayerStuff pairs views, so roomStuffViewList follows the sorted
            // order.
            roomInventory.SortStuffList();
            
            currentRoomIsComplete = false;

			string roomPrefabName = string.Format(ROOM_PREFAB_FORMAT, roomInventory.name);
			var roomPath = System.IO.Path.Combine("prefab/room", roomPrefabName);
            GameObject roomPrefab = Resources.Load<GameObject>(roomPath);
            if (roomPrefab != null)
            {
                if (roomInstance != null)
                {
                    Destroy(roomInstance);
                }

                roomInstance = Instantiate(roomPrefab, transform);
                if (roomInstance != null)
                {
                    // Placing the room first among this object's children gives its objects lower
                    // sibling paths, so in Update hits on later children of this object rank above
                    // room stuff.
                    roomInstance.transform.SetAsFirstSibling();
                    // The current room, unlocked room and save file name change only after the
                    // prefab is instantiated; a missing prefab leaves them as they were.
                    player.CurrentRoomNumber = roomInventory.GetRoomNumber();
                    
                    player.SaveMaxUnlockedRoom(player.CurrentRoomNumber);
                    playerStuffSaveFilename = GetPlayerStuffSaveFilename(player.CurrentRoomNumber);

                    UpdateTutorial();

                    OpenPlayerStuff();
                }
            }
        }

        HDGlobal.NextRoom = null;
    }

    public void ResetPlayerStuff()
    {
        HDTutorialRoom.Reset();
        UpdateTutorial();
        
        // Deletes only the current room's save, so OpenPlayerStuff then starts the views without
        // saved entries.
        if (File.Exists(playerStuffSaveFilename))
        {
            File.Delete(playerStuffSaveFilename);
        }
        
        OpenPlayerStuff();
        UpdateProgress();
    }

    public void ResetPlayerProgress()
    {
        SetMode(Mode.GENERAL);
        player.RemoveAllPlayerData();
        // Starting values after a wipe: 35 gems, 1000 coins, 5 lives, last played level 1, and
        // both tutorials reset.
        player.Gems = 35;
        player.Coins = 1000;
        player.Lives = 5;
        player.RefreshLife(true);
        player.ResetBoosterAssets();
        player.SetLastPlayedLevelNumber((LevelNumber)1);
        HDTutorialMap.Reset();
        HDTutorialRoom.Reset();
        
        // Deletes the save files for rooms 1 to 4 only, then reloads room 1 unless
        // HDGlobal.NextRoom names another.
        for (int i = 1; i <= 4; ++i)
        {
            string stuffSaveFilename = GetPlayerStuffSaveFilename(i);
            if (File.Exists(stuffSaveFilename))
            {
                File.Delete(stuffSaveFilename);
            }
        }

        player.CurrentRoomNumber = 1;
        LoadRoom();
        UpdateControls();
        UpdateProgress();
    }

    private void UpdateTutorial()
    {
        // The room tutorial runs only in room 1 while the last played level is 1.
        tutorial.SetEnabled(player.CurrentRoomNumber == 1 && player.LastPlayedLevelNumber == (LevelNumber)1);
    }

    private void UpdateControls()
    {
        RoomIsComplete(1);
        levelText.SetText(player.LastPlayedLevelNumber.ToString());
    }
    
    //  MARK: Start()
    private void Start()
    {
        SetAutoDeactivatingGameObjectsActive();

        // The music starts silent and is faded up to volume 0.8 over 0.8 seconds with DOTween.
        bgmRoom.volume = 0;
        bgmRoom.Play();
        DOTween.To(() => bgmRoom.volume, x => bgmRoom.volume = x, 0.8f, 0.8f);

        // The next action command runs one frame later, after this Start has loaded the room.
        StartCoroutine(CallNextActionCommandAfterAFrame());
        LoadRoom();
        
        playerLife.Attach(this);
        playerGems.Attach(this);
        player.RefreshLife(true);

        if (tutorial.GetActive())
        {
            // If Sofa is already purchased, the tutorial resumes at PLAY_LEVEL; otherwise it
            // starts at SHOW_PRICE.
            HDTutorialRoom.Step step = HDTutorialRoom.Step.SHOW_PRICE;
            foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
            {
                if (roomStuffView.name == "Sofa" && roomStuffView.GetPurchased())
                {
                    step = HDTutorialRoom.Step.PLAY_LEVEL;
                    break;
                }
            }

            tutorial.SetStep(step);
        }
        
	    // With currentMode still null, the GENERAL branch always runs here.
	    SetMode(Mode.GENERAL);

        CheckLevelReward();
        TryRewardForLevel();
    }
    
    //  MARK: OnDestroy()
    protected override void OnDestroy()
    {
        // Observers are detached before the base ContextView teardown.
        playerGems.Detach(this);
        playerLife.Detach(this);
        base.OnDestroy();
    }

    private void SetAutoDeactivatingGameObjectsActive(bool value = true)
    {
        for (int i = 0; i < autoDeactivatingGameObjects.Length; ++i)
        {
            GameObject gameObject = autoDeactivatingGameObjects[i];
            if (gameObject != null && gameObject.transform != null)
            {
                gameObject.SetActive(value);
            }
        }
    }
    
    private IEnumerator CallNextActionCommandAfterAFrame()
    {
        yield return null;
        nextActionCommand.Execute();
    }

    private void InitializeDOTween()
    {
        // Arguments: recycle all tweens by default, use safe mode, and log errors only.
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);

        // Room for 512 tweeners and 100 sequences.
        DOTween.SetTweensCapacity(512, 100);
        DOTween.ClearCachedTweens();

        // Creates 100 empty sequences and 256 zero-duration moves to the transform's own position,
        // which leave the transform where it is.
        for (int i = 0; i < 100; ++i)
        {
            DOTween.Sequence();
        }

        for (int i = 0; i < 256; ++i)
        {
			Vector3 pos = transform.position;
            transform.DOMove(pos, 0);
        }
    }

	//  MARK: Update()
	private void Update()
	{
        // Clicks are handled only when the player's own stuff is shown, a camera exists, and no
        // shroud, tutorial or level-play hint is visible.
        if (PlayerStuffIsEnabled())
        {
            if (mainCamera != null)
            {
                if (!HDShroudView.instance.GetVisible() && !tutorial.GetActive() && !levelPlayHint.GetActive())
                {
            		if (Input.GetMouseButtonDown(0))
            		{
            			Collider2D hitCollider = null;

            			Vector3 mousePos2D = Input.mousePosition;
            			// The mouse position is projected at the canvas plane distance; a raycast
            			// with a zero direction then acts as a point test at that world position.
            			mousePos2D.z = this.mainCanvas.planeDistance;
            			Vector3 worldPoint = mainCamera.ScreenToWorldPoint(mousePos2D);

            			RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector3.zero );
            			string bestPath = string.Empty;
            			foreach (RaycastHit2D hit in hits)
            			{
            				string siblingPath = GetSiblingPath(hit.transform);
            				// Keeps the hit with the greatest sibling path; for example, of "000",
            				// "001", "004" and "000", "001", "010", the latter wins.
            				if (siblingPath.CompareTo(bestPath) > 0)
            				{
            					hitCollider = hit.collider;
            					bestPath = siblingPath;
            				}
            			}
            
            			if (hitCollider != null)
            			{
            			    // Colliders sit on a child of the stuff view, so the view is looked up
            			    // on the collider's parent; a hit with no such parent or view does
            			    // nothing.
            			    Transform colliderParent = hitCollider.transform.parent;
            				if (colliderParent != null)
            				{
                                HDRoomStuffView roomStuffView = colliderParent.GetComponent<HDRoomStuffView>();
                                if (roomStuffView != null)
            					{
            					    // Resets the input axes so other scripts do not also act on
            					    // this click.
            					    Input.ResetInputAxes();
            					    
            						// In GENERAL a click plays the click sound and tries to browse
            						// or buy; in any other mode it closes back to GENERAL.
            						if (ModeIs(Mode.GENERAL))
            						{
							            PlayClickSFX();
            						    SetMode(Mode.STUFF_BROWSER, roomStuffView);
            						}
            						else
            						{
            						    SetMode(Mode.GENERAL);
            						}
            					}
            				}
            			}
            			else
            			{
            				// A click on empty space closes any open panel.
            				SetMode(Mode.GENERAL);
            			}
            		}
            	}
            }
        }
	}

#region Level Reward
	private void CheckLevelReward()
	{
		// The panel shows once the last played level reaches noticeLevel and stays until the
		// target level's reward is claimed.
		levelRewardPanel.gameObject.SetActive((int)player.LastPlayedLevelNumber >= (int)levelReward.noticeLevel
            && !player.LevelRewardIsClaimed(levelReward.targetLevel));
	}
	
    private void TryRewardForLevel()
    {
        // Strictly greater: with target 550, a last played level of 551 opens the popup and 550
        // does not.
        if ((int)levelReward.targetLevel < (int)player.LastPlayedLevelNumber &&
            !player.LevelRewardIsClaimed(levelReward.targetLevel))
        {
			var rewardPopup = popup.Create<HDLevelRewardPopup>(PopupType.HD_LEVEL_REWARD);
			if (rewardPopup)
			{
				rewardPopup.SetLevelReward(levelReward);
				rewardPopup.Show(null);
			}
        }
    }

    public void ClaimLevelReward(LevelReward theLevelReward)
    {
		// Claims at most once per target level; the panel is refreshed either way, which hides it
		// after a claim.
		if (!player.LevelRewardIsClaimed(theLevelReward.targetLevel))
        {
            player.Gems += theLevelReward.reward.gems;
    	    if (theLevelReward.reward.boosters > 0)
    	    {
    		    player.AddBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, theLevelReward.reward.boosters);
    	    }
    	    player.SetLevelRewardClaimed(theLevelReward.targetLevel);
        }

        CheckLevelReward();
    }

	public void OpenLevelRewardAbout()
	{
		var aboutPopup = popup.Create<HDLevelRewardAboutPopup>(PopupType.HD_LEVEL_REWARD_ABOUT);
		if (aboutPopup)
		{
			aboutPopup.SetLevelReward(levelReward);
			aboutPopup.Show(null);
        }
	}
#endregion
	private void UpdateProgress()
	{
        // ---------------------------------------------------------------------
        int totalPurchased = 0;
        foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
        {
            if (roomStuffView != null && roomStuffView.GetPurchased())
            {
	            totalPurchased++;
            }
        }
    }
#endregion Instance methods
    // ---------------------------------------------------------------------
#region ObserverInterface members
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		// Gem and life changes both just redraw the counters.
		if (theChangedSubject == playerGems)
		{
            UpdatePlayerAssets();
		}
		else if (theChangedSubject == playerLife)
		{
            UpdatePlayerAssets();
		}
	}
#endregion ObserverInterface members

	private void UpdatePlayerAssets()
	{
		if (playerAssets != null)
		{
			playerAssets.SetCoinsAmount(player.Coins);
			playerAssets.SetGemsAmount(player.Gems);
			playerAssets.SetLivesAmount(player.Lives);
		}
	}
    // ---------------------------------------------------------------------
    private HDPlayerRoom.Stuff TryGetPlayerStuff(string stuffName, HDPlayerRoom playerRoom)
    {
        // Null when there is no save or the name has no entry, and that null is passed on to
        // Initialize.
        HDPlayerRoom.Stuff result = null;
        if (playerRoom != null)
        {
            playerRoom.stuffMap.TryGetValue(stuffName, out result);
        }

        return result;
    }

	private void OpenPlayerStuff()
	{
		// Rebuilt from scratch: views are found among this object's children by inventory name and
		// initialized from the saved entries.
		roomStuffViewList.Clear();
		if (gameObject != null && roomInventory != null && roomInventory.stuffList != null)
		{
			HDPlayerRoom playerRoom = LoadPlayerStuff(playerStuffSaveFilename);
			HDRoomStuffView[] componentArray = gameObject.GetComponentsInChildren<HDRoomStuffView>();
			int totalPurchased = 0;
			foreach (RoomStuff stuff in roomInventory.stuffList)
			{
				HDRoomStuffView roomStuffView = FindRoomStuffView(stuff.name, componentArray);
				if (roomStuffView != null)
				{
				    HDPlayerRoom.Stuff playerStuff = TryGetPlayerStuff(stuff.name, playerRoom);
					roomStuffView.Initialize(stuff, playerStuff, true);
					// Counted before the availability filter, so stuff hidden by the tutorial
					// still counts toward totalPurchased.
					totalPurchased += roomStuffView.GetPurchased() ? 1 : 0;
					if (StuffIsAvailable(stuff))
					{
						roomStuffViewList.Add(roomStuffView);
					}
				}
			}

            float minPercent = 0;

			// Star stuff is handled only when its purchaseOrder is positive and is initialized
			// with false instead of true.
			if (roomInventory.starStuff.purchaseOrder > 0)
            {
                starStuffView = FindRoomStuffView(roomInventory.starStuff.name, componentArray);
    			if (starStuffView != null)
                {
				    HDPlayerRoom.Stuff playerStuff = playerRoom == null ? null: playerRoom.starStuff;
                    starStuffView.Initialize(roomInventory.starStuff, playerStuff, false);
                    if (!starStuffView.GetPurchased())
                    {
                        if (totalPurchased <= roomInventory.starStuff.purchaseOrder)
                        {
                            minPercent = (float)roomInventory.starStuff.purchaseOrder / (float)roomInventory.stuffList.Count;
                        }
                    }
                }
            }
		}

        // Invalidate rechecks completion, selectors and counters after the views change.
        Invalidate();
	}

	private bool StuffIsAvailable(RoomStuff stuff)
	{
		// While the tutorial is active, only Sofa can be offered.
		return !tutorial.GetActive() || stuff.name == "Sofa";
	}

	private void ValidateCurrentRoom()
	{
		// Skipped once completion is latched for this load, after the room reward is claimed, or
		// with no inventory.
		if (!currentRoomIsComplete && !player.RoomRewardIsClaimed(player.CurrentRoomNumber) && roomInventory != null)
		{
			int totalPurchased = 0;
			foreach (HDRoomStuffView roomStuffView in roomStuffViewList)
			{
				if (roomStuffView != null)
				{
					if (roomStuffView.GetPurchased())
					{
						++totalPurchased;
					}
				}
			}
			
			// Compares purchased available views with the full inventory count, so 8 of 8
			// completes the room. During the tutorial, only Sofa is listed, so this can only match
			// a one-item room. The popup then opens once, since the flag stays set until LoadRoom
			// clears it.
			currentRoomIsComplete = totalPurchased == roomInventory.stuffList.Count;
            UpdateProgress();

            if (currentRoomIsComplete)
			{
                popup.Open(PopupType.HD_ROOM_COMPLETE, null);
			}
		}
	}

	public void OnStuffVariantSelected(HDRoomStuffView stuffView, int index)
	{
		if (stuffView != null && stuffView.GetPurchased())
		{
			// Selecting a variant advances the tutorial only for purchased stuff.
			tutorial.PassStep(HDTutorialRoom.Step.SELECT_STUFF_VARIANT);
			statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_STEP_3);
		}
	}

	/// <summary>
	/// Order: completion check first, then selector enabling, then the counters.
	/// </summary>
	public void Invalidate()
	{
		ValidateCurrentRoom();
		SetPurchaseEnabled();
		UpdatePlayerAssets();
	}
}
