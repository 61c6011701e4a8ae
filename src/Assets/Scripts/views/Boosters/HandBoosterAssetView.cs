/*
 * One hand-booster button: a Toggle that shows the booster's sprite, then either the owned amount
 * or an add sign when none is owned, and a highlight colour when selected. Clicks run
 * HandBoosterSelectCommand for this button's booster type. Between Start and OnDestroy it observes
 * the player's booster assets and the purchase-congrats popup. An amount change for its type
 * refreshes the badge and runs HandBoosterSyncCommand, and a purchase of its type turns the toggle
 * on and selects it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine.UI;

public sealed class HandBoosterAssetView : MatchGameViewAbstract, ObserverInterface {
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private Color DefaultColor;

    [SerializeField]
    private Color SelectionColor;

    [SerializeField]
    private GameObject gAmount;

    [SerializeField]
    private GameObject gAdd;

    [SerializeField]
    private SFX sfx;


    [Inject]
    public HandBoosterSelectCommand handBoosterSelectCommand { get; set; }

    [Inject]
    public PlayerBoosterAsset playerBoosterAsset { get; set; }

    [Inject]
    public HandBoosterSyncCommand handBoosterSyncCommand { get; set; }

    [Inject]
    public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }

    /// <summary>
    /// This stays NONE until init assigns the real type, which observer updates and onEnabledOnly
    /// compare against.
    /// </summary>
    private BoosterType boosterType;
    public BoosterType BoosterType { get { return boosterType; } }

    private Toggle toggle;

    private int amount;

    public HandBoosterAssetView()
    {
        boosterType = BoosterType.NONE;
    }

    //------- Monobehaviour interface ------//

    protected override void Awake()
    {
        base.Awake();
        // Cached here because init, setImageSprite and the handlers all use the toggle.
        // setImageSprite needs the toggle's targetGraphic to be an Image.
        toggle = this.GetComponent<Toggle>();
    }

    protected override void Start()
    {
        base.Start();
        playerBoosterAsset.Attach(this);
        popupBoosterPurchaseCongratsCommand.Attach(this);
    }

    protected override void OnDestroy()
    {
        playerBoosterAsset.Detach(this);
        popupBoosterPurchaseCongratsCommand.Detach(this);
        base.OnDestroy();
    }
    //------------------------------------//

    //------- Interface ------//

    internal void init(BoosterType theViewBooster, Sprite sprite, int amount, bool enabled)
    {
        boosterType = theViewBooster;
        setImageSprite(sprite);
        setEnabled(enabled);
        setSelected(false);
        UpdateAmount(amount);
    }

    internal void setText (string value)
    {
        text.text = value;
    }

    internal void setImageSprite(Sprite sprite)
    {
        Image image = toggle.targetGraphic as Image;
        image.overrideSprite = sprite;
    }
    //------------------------------//

    //------- Event handlers ------//
    public void OnSelect()
    {
        // only select if enabled
        if (enabled)
        {
            // if the toggle is already on we turn it off and if not on check amount and turn it on
            if (toggle.isOn)
            {
                toggle.isOn = false;
            } else if (amount > 0)
            {
                toggle.isOn = true;
            }
            // The select command runs on every enabled click, including one that turns the toggle
            // off or leaves it off because the amount is 0.
            onViewClicked();
            if (sfx)
            {
                sfx.PlaySound();
            }
        }
    }

    public void OnToggle()
    {
        // With amount 0 the add sign shows instead and the badge stays hidden.
        if (amount > 0)
        {
            if (toggle.isOn)
            {
                // The amount badge is hidden while the booster is selected.
                gAmount.SetActive(false);
            }
            else
            {
                gAmount.SetActive(true);
            }
        }
    }

    public void UpdateAmount(int amount)
    {
        this.amount = amount;

        // Zero swaps the amount badge for the add sign, and any other value shows the badge.
        if (amount == 0)
        {
            gAdd.SetActive(true);
            gAmount.SetActive(false);
        }
        else
        {
            gAdd.SetActive(false);
            gAmount.SetActive(true);
        }

        setText(amount.ToString());

        // Every amount refresh turns the toggle off, including the one done by init.
        toggle.isOn = false;
    }

    public void setEnabled(bool enable)
    {
        // This is the component's own enabled flag, and OnSelect and onViewClicked ignore clicks
        // while it is false.
        enabled = enable;
    }

    public void onAssetAmountChanged(int amount)
    {
        UpdateAmount(amount);
    }

    public void setSelected(bool selected = true)
    {
        // The Image on this object is what gets tinted. Without one, selection shows no colour
        // change.
        Image bgImage = this.GetComponent<Image>();
        if (bgImage != null)
        {
            bgImage.color = selected ? SelectionColor : DefaultColor;
        }
    }

    private void onViewClicked()
    {
        if (enabled)
        {
            handBoosterSelectCommand.Execute(boosterType);
        }
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // Check is Player's Hand Boosters changed.
        if (theChangedSubject == playerBoosterAsset && playerBoosterAsset.GetBoosterType() == boosterType)
        {
            // Only a change for this view's booster type gets here. The refresh also turns the
            // toggle off before the sync command runs.
            UpdateAmount(playerBoosterAsset.GetAmount());
            handBoosterSyncCommand.Execute(boosterType);
        }
        else if (theChangedSubject == popupBoosterPurchaseCongratsCommand &&
            popupBoosterPurchaseCongratsCommand.GetBoosterType() == boosterType)
        {
            // After a purchase of this type the toggle is forced on and the select command runs,
            // as long as the view is enabled.
            toggle.isOn = true;
            onViewClicked();
        }
    }
}
