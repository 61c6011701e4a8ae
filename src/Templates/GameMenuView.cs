/*
 * Settings menu that fans the BGM, SFX and home buttons out from the settings button and back
 * again, with a shroud behind them. Start syncs each toggle from its audio mute flag, and toggling
 * writes the flag back, so a toggle that is on means muted. The home button closes the menu and
 * then either raises onHome or quits the application.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using strange.extensions.context.api;
using TMPro;
using DG.Tweening;

public class GameMenuView : View
{
    [SerializeField]
    GameObject gShroud;

    [SerializeField]
    Toggle toggleSFX;
    [SerializeField]
    Vector2 SFXVisiblePosition;

    [SerializeField]
    Toggle toggleBGM;
    [SerializeField]
    Vector2 BGMVisiblePosition;

    [SerializeField]
    GameObject gHome;
    [SerializeField]
    Vector2 homeVisiblePosition;
    [SerializeField]
    Button bSettings;

    [SerializeField]
    UnityEvent onHome;

    [SerializeField]
    TextMeshProUGUI versionText;

    [SerializeField]
    GameObject RateUsButton;

    bool visible;


    protected override void Start()
    {
        base.Start();
        if (AudioBGM.muted)
            toggleBGM.isOn = true;
        else
            toggleBGM.isOn = false;

        if (AudioSFX.muted)
            toggleSFX.isOn = true;
        else
            toggleSFX.isOn = false;
        if (versionText != null)
            versionText.SetText("hc1.1.6");
    }

    public void OnSettingsClicked()
    {
        this.SetVisible(!this.visible);
    }

    void SetVisible(bool value = true)
    {
        // The assignment stores the new state and the branch tests it, so visible always matches
        // what was last shown or hidden.
        if (this.visible = value)
        {
            this.gShroud.SetActive(true);
            this.toggleBGM.gameObject.SetActive(true);
            this.toggleSFX.gameObject.SetActive(true);
            this.gHome.SetActive(true);
            if (versionText != null)
                versionText.gameObject.SetActive(true);

            var easeToShow = Ease.OutBack;
            this.AnimateButton(this.toggleBGM.gameObject, this.BGMVisiblePosition, easeToShow);
            this.AnimateButton(this.toggleSFX.gameObject, this.SFXVisiblePosition, easeToShow);
            this.AnimateButton(this.gHome, this.homeVisiblePosition, easeToShow);
            if (RateUsButton != null)
                RateUsButton.SetActive(true);
        }
        else
        {
            var easeToHide = Ease.InBack;

            // On hide, each button tweens back onto the settings button and is deactivated only in
            // its completion callback. The shroud, version text and rate button disappear at once.
            this.AnimateButton(this.toggleBGM.gameObject, Vector2.zero, easeToHide, callback: () =>
            {
                this.toggleBGM.gameObject.SetActive(false);
            });
            this.AnimateButton(this.toggleSFX.gameObject, Vector2.zero, easeToHide, callback: () =>
            {
                this.toggleSFX.gameObject.SetActive(false);
            });
            this.AnimateButton(this.gHome, Vector2.zero, easeToHide, callback: () =>
            {
                this.gHome.gameObject.SetActive(false);
            });
            if (versionText != null)
                versionText.gameObject.SetActive(false);
            if (RateUsButton != null)
                RateUsButton.SetActive(false);
            this.gShroud.SetActive(false);
        }
    }

    void AnimateButton(GameObject button, Vector2 anchorPosition, Ease easeType, TweenCallback callback = null)
    {
        // DOKill stops any unfinished show or hide tween on the button without running its
        // completion callback. Rapid clicks therefore never leave two moves fighting, and a
        // pending deactivation is dropped.
        button.transform.DOKill();

        // Target positions are given in the settings button's local space, so Vector2.zero is the
        // settings button's own position, wherever that button sits.
        var worldPosition = bSettings.transform.TransformPoint(anchorPosition);
        button.transform.DOMove(worldPosition, 0.25f).SetEase(easeType).Play().OnComplete(callback);
    }

    public void OnHomeButtonClicked()
    {
        this.SetVisible(false);
        // GetPersistentEventCount counts only listeners assigned in the inspector, so a listener
        // added from code alone would not prevent the quit.
        if (this.onHome != null && this.onHome.GetPersistentEventCount() > 0)
        {
            this.onHome.Invoke();
        }
        else
        {
            Application.Quit();
        }
    }

    public void OnSFXButtonToggled()
    {
        AudioSFX.SetMuted(toggleSFX.isOn);
    }

    public void OnBGMButtonToggled()
    {
        AudioBGM.SetMuted(toggleBGM.isOn);
    }

    public void SetEnabled(bool value = true)
    {
        if (this.bSettings != null)
            this.bSettings.enabled = value;
    }
    
    public void OnRateUs()
    {
        Application.OpenURL("market://details?id=com.valralix.homecraft");
    }
}
