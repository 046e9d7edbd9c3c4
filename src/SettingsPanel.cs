/*
 * Drives the settings menu: Initialize wires each button once, Init runs on opening and Finish on
 * closing. Init shows the version, hides the result panel, and subscribes to the audio and
 * notification managers' change events. It calls those handlers at once, so the labels match the
 * current state. Toggle buttons only flip the managers' state, and the labels follow through those
 * events. Finish removes the subscriptions, so they are held only while the panel is open. Four
 * quick taps on the version label open a developer popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : PanelBase
{
    /// <summary>
    /// Label keys are a prefix plus on or off, for example MUSIC_KEY followed by "on".
    /// </summary>
    public const string MUSIC_KEY = "ui.screen.settings.music.audio.";
    public const string SOUND_KEY = "ui.screen.settings.sound.audio.";
    public const string NOTIFY_KEY = "ui.screen.settings.notify.";

    public const string ON_STATE_KEY = "on";
    public const string OFF_STATE_KEY = "off";

    [SerializeField] private Button Back;
    [SerializeField] private Button Sound;
    [SerializeField] private Button Music;
    [SerializeField] private Button Notify;
    [SerializeField] private Button Restore;
    [SerializeField] private Button Support;
    [SerializeField] private Button PrivacyPolicy;
    [SerializeField] private Button version;

    [SerializeField] private TextMeshProUGUI SoundLabel;
    [SerializeField] private TextMeshProUGUI MusicLabel;
    [SerializeField] private TextMeshProUGUI NotifyLabel;
    [SerializeField] private TextMeshProUGUI VersionLabel;

    [SerializeField] private Transform contentTransform;

    private const string PRIVACY_POLICY_URL = "http://www.gamestudio.example/wp-content/uploads/2017/09/Jelly-Copter-Privacy-Policy.pdf";
    private const string SUPPORT_URL = "http://gamestudio.example/support/";
    private int counter;
    /// <summary>
    /// Set when the developer popup opens, and cleared when Escape closes it from this panel.
    /// </summary>
    private bool isOpen;
    private float timer = 5;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);

        Back.onClick.AddListener(Back_OnClick);
        Sound.onClick.AddListener(Sound_OnClick);
        Music.onClick.AddListener(Music_OnClick);
        Notify.onClick.AddListener(Notify_OnClick);
        Restore.onClick.AddListener(Restore_OnClick);
        Support.onClick.AddListener(Support_OnClick);
        PrivacyPolicy.onClick.AddListener(PrivacyPolicy_OnClick);
        version.onClick.AddListener(OpenDevScreenPopUp);
    }

    public override void Init()
    {
        base.Init();
        VersionLabel.text = "v" + Application.version;

        GatheringDevInfo();

        // removing result panel to prevent overlapping
        UIManager.Instance.GetMenu<ResultPanel>().HidenMethod();

        if (AudioManager.InstanceIfExist != null)
        {
            AudioManager.OnMusicChanged += AudioManager_OnMusicChanged;
            AudioManager.OnSoundChanged += AudioManager_OnSoundChanged;

            // The current values are pushed through the handlers at once, so the labels do not
            // wait for a change.
            AudioManager_OnMusicChanged(AudioManager.Instance.IsMusicEnabled);
            AudioManager_OnSoundChanged(AudioManager.Instance.IsSoundsEnabled);
        }

        if (NotifyManager.InstanceIfExist != null)
        {
            NotifyManager.OnLocalNotificationsEnabled += NotifyManager_OnLocalNotificationsEnabled;
            NotifyManager_OnLocalNotificationsEnabled(NotifyManager.Instance.IsLocalNotificationsEnable);
        }
    }

    public override void Finish()
    {
        base.Finish();

        if (AudioManager.InstanceIfExist != null)
        {
            AudioManager.OnMusicChanged -= AudioManager_OnMusicChanged;
            AudioManager.OnSoundChanged -= AudioManager_OnSoundChanged;
        }

        if (NotifyManager.InstanceIfExist != null)
        {
            NotifyManager.OnLocalNotificationsEnabled -= NotifyManager_OnLocalNotificationsEnabled;
        }
    }

    private void Update()
    {
        // Escape closes the developer popup first if it is open; otherwise the back action goes to
        // the game manager for the settings state.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isOpen)
            {
                UIManager.Instance.CloseModal<DevInfoPopUp>();
                isOpen = false;
            }
            else
            {
                GameManager.Instance.AndroidbackButton(GameState.Settings);
            }
        }
    }

    private void Back_OnClick()
    {
        UIManager.Instance.CloseMenu();
        GameManager.Instance.CurrentGameState = GameState.TapToStart;
    }

    private void Sound_OnClick()
    {
        // Any running volume change is stopped before the toggle. The label is not set here; it
        // follows the OnSoundChanged handler subscribed in Init.
        LevelManager.Instance.StopVolumeChange();

        if (AudioManager.Instance.IsSoundsEnabled)
        {
            AudioManager.Instance.DisableSounds();
        }
        else
        {
            AudioManager.Instance.EnableSounds();
        }
    }

    private void Music_OnClick()
    {
        LevelManager.Instance.StopVolumeChange();

        if (AudioManager.Instance.IsMusicEnabled)
        {
            AudioManager.Instance.DisableMusic();
        }
        else
        {
            AudioManager.Instance.EnableMusic();
        }
    }

    private void Notify_OnClick()
    {
        // Only the flag flips; the label follows the handler subscribed in Init.
        NotifyManager.Instance.IsLocalNotificationsEnable = !NotifyManager.Instance.IsLocalNotificationsEnable;
    }

    private void Restore_OnClick()
    {
        if (ShopManager.Instance.CanMakePurchase())
        {
            // Restore runs until one succeeds; the flag is set when its result says so.
            if (!StatisticsManager.Instance.IsPurchaseRestored)
            {

                ShopManager.Instance.RestorePurchases(ShopManager_RestoreTransactions);
            }
        }
    }

    private void Support_OnClick()
    {
        Application.OpenURL(SUPPORT_URL);
    }

    private void OpenDevScreenPopUp()
    {
        // Each tap schedules its own reset 4 s later, so the earliest reset comes 4 s after the
        // first tap. Four taps must land inside that span: taps at 0, 1, 2 and 3 s open the popup,
        // while a fourth at 5 s finds the count already zeroed.
        counter++;
        if (counter >= 4)
        {
            isOpen = true;
            UIManager.Instance.OpenModal<DevInfoPopUp>().DevScreenPopUp("ui.screen.roulette.accept");
        }

        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            counter = 0;
        }, 4);
    }

    public static void SendEmail(string email = "support@gamestudio.example", string subject = "Help Jelly Copter", string body = "Dear support, ")
    {
        // The subject and body are escaped separately, so their spaces and symbols survive inside
        // the mailto query.
        string escapedSubject = SettingsPanel.EscapeURL(subject);
        string escapedBody = SettingsPanel.EscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + escapedSubject + "&body=" + escapedBody);
    }

 
    public static string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private void PrivacyPolicy_OnClick()
    {
        Application.OpenURL(PRIVACY_POLICY_URL);
    }

    private void AudioManager_OnMusicChanged(bool result)
    {
        MusicLabel.text = LocalisationManager.LocalizedStringOrSource(MUSIC_KEY + (result ? ON_STATE_KEY : OFF_STATE_KEY));
    }

    private void AudioManager_OnSoundChanged(bool result)
    {
        SoundLabel.text = LocalisationManager.LocalizedStringOrSource(SOUND_KEY + (result ? ON_STATE_KEY : OFF_STATE_KEY));
    }

    private void NotifyManager_OnLocalNotificationsEnabled(bool isEnabled)
    {
        NotifyLabel.text = LocalisationManager.LocalizedStringOrSource(NOTIFY_KEY + (isEnabled ? ON_STATE_KEY : OFF_STATE_KEY));
    }

    private void ShopManager_RestoreTransactions(bool result)
    {
        // The restored flag is set only on a true result, so a failed restore can be tried again
        // from the button.
        if (result)
        {
            StatisticsManager.Instance.IsPurchaseRestored = true;
        }
        ShopManager.Instance.RestorePurchases(null);
    }

    private void GatheringDevInfo()
    {
    }
}
