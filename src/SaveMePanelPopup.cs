/*
 * Runs the revive offer shown when a run ends. On enable it prices the revive at 2 to the power of
 * revives used and offers either the token button or the advert button, and Show starts a
 * countdown bar; if nothing is chosen before it runs out, the result flow starts. A token press
 * with enough tokens, or a successful rewarded advert, starts a second on-screen countdown. When
 * that countdown ends, ReviveLogic charges tokens on the token path, plays effects, and after a
 * short delay saves, unpauses, hides and shields the character. Skipping, closing, Escape, a
 * failed advert or the offer timer all end in GoToResult, which picks the next game state from
 * session statistics.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;

public class SaveMePanelPopup : PanelPopup
{
    // POPUP MESSAGES
    private static string YES_PAY_KEY = "ui.popup.proposal.money.button.label";

    //PANEL ELEMENTS
    [SerializeField] private TextMeshProUGUI priceLabel;
    [SerializeField] private TextMeshProUGUI reviveTokenLabel;
    [SerializeField] private TextMeshProUGUI reviveCountDownlabel;
    [SerializeField] private Transform reviveTokensTransform;
    [SerializeField] private Transform reviveButtonTransform;
    [SerializeField] private Transform characterParent;
    [SerializeField] private Button reviveButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button watchAndReviveButton;

    /// <summary>
    /// Copy of the current character shown in the popup, made again by SetCharacter on each Show.
    /// </summary>
    private ShopItemCharacter shopItemCharacter;

    // EFFECTS
    [SerializeField] private ParticleSystem explosions_FX;

    //TIMER
    [Header("Timer")]
    [SerializeField] private Image timerImage;
    /// <summary>
    /// Seconds the offer stays open: the fill bar drops from 1 to 0 over this span.
    /// </summary>
    [SerializeField] private int timerTimeout;
    [SerializeField] private GameObject clock;

    /// <summary>
    /// Number the revive countdown starts from; it counts down at two steps per real second.
    /// </summary>
    [SerializeField] private int revivetimerOut;

    [SerializeField] private GameObject popUpPanel;
    [SerializeField] private GameObject countDownCanvas;

    //REVIVE
    private int savePrice;
    private float timePassed;
    private float revivedtimePassed;
    private Boolean isTimerEnable;
    private Boolean reviveTimerEnable;
    private GameManager gameManager;

    // Event handlers
    public static event Action UnpauseOnScreenTapped;
        
    void Start()
    {
        gameManager = GameManager.InstanceIfExist;
    }
    
    protected void OnEnable()
    {
        countDownCanvas.SetActive(false);
       // getting price
        savePrice = (int)Mathf.Pow(2, StatisticsManager.Instance.RevivesUsed);
        EnableVideo();
        //setting up the UI
       
     
        if (LocalisationManager.InstanceIfExist != null)
        {
            priceLabel.text = savePrice.ToString();

            // A negative token count is shown as 0.
            if (StatisticsManager.Instance.ReviveTokens < 0)
            {
                reviveTokenLabel.text = "0";
            }
            else
            {
                reviveTokenLabel.text = StatisticsManager.Instance.ReviveTokens.ToString();
            }
        }
    }

    protected void Update()
    {
        // PopUpTimer runs before ReviveTimer, so during a revive countdown the time it adds is
        // zeroed again in the same frame.
        PopUpTimer();
        ReviveTimer();

        // Back key counts as skipping the offer, but only while the game is in the popup state and
        // the close button is not disabled for a paid revive.
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.CurrentGameState == GameState.Popup && closeButton.enabled)
        {
            CloseButton_OnClick();
        }
    }

    private void PopUpTimer()
    {
        if (isTimerEnable)
        {
            timePassed += Time.deltaTime;
            // Example: with a timeout of 10 and 4 seconds passed, 6 remain and the bar fills to
            // 0.6.
            var timeValue = timerTimeout - timePassed;

            // On running out, the offer counts as skipped: the event is reported and the result
            // flow starts.
            if (timeValue < 0)
            {
                isTimerEnable = false;
                ReportSaveMeAnalytics("saveme.skip");
                GoToResult();
                return;
            }

            timerImage.fillAmount = timeValue / timerTimeout;
        }
    }

    private void ReviveTimer()
    {
        if (reviveTimerEnable)
        {
            // The time is doubled, so a count starting at 3 shows 3, 2, 1 for half a second each
            // and revives after 1.5 real seconds.
            revivedtimePassed += Time.deltaTime*2;
            // Holding the offer timer at zero keeps it from expiring while the revive countdown
            // plays.
            timePassed = 0;
            var tmer = (revivetimerOut - (int) revivedtimePassed);
            if (tmer<1)
            {
                isTimerEnable = false;
                ReviveLogic();
                return;
            }
            // The label is updated only when the whole number changes, so the punch and the sound
            // play once per number.
            if (reviveCountDownlabel.text!=tmer.ToString())
            {
                reviveCountDownlabel.transform.DOPunchScale(new Vector3(1.05f,1.05f,1.05f), fadeDuration, 10, 1);
                AudioManager.PlayAudioWithKey("Countdown");
                reviveCountDownlabel.text = tmer.ToString();
            }
        }
    }

    protected override void Show()
    {
        base.Show();
        timePassed = 0;
        revivedtimePassed = 0;
        // The scale is reset because ReScalePopUp shrinks the popup to zero on a revive.
        Transform.localScale = Vector3.one;
        isTimerEnable = true;
        SetCharacter();
    }

    private void SetCharacter()
    {
        // The previous preview is removed at once, so only the new copy stays under the parent.
        if (characterParent.childCount == 1)
        {
            DestroyImmediate(characterParent.GetChild(0).gameObject);
        }

        // A fresh instance of the current character's prefab is made each time the popup is shown.
        shopItemCharacter =
            Instantiate(ShopManager.Instance.GetCharacter((CharacterType) StatisticsManager.Instance.CurrentCharacterID));

        PlaceCharacter();
    }

    private void PlaceCharacter()
    {
        var trans = shopItemCharacter.transform;
        trans.parent = characterParent;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        // The angle depends on whether the character reports it needs a special rotation.
        trans.localEulerAngles = shopItemCharacter.NeedsSpecialRotation()
            ? new Vector3(0, -30, 35)
            : new Vector3(5, 35, 10);

        var fxs = shopItemCharacter.GetComponentsInChildren<ParticleSystem>();


        // Particle systems on the copy are switched off so the preview shows none of them.
        foreach (var fx in fxs)
        {
            fx.gameObject.SetActive(false);
        }

        var skinComponent = shopItemCharacter.SkinComponent;
        if (skinComponent != null)
        {
            skinComponent.SwitchEffectsGUI(true);
            skinComponent.SkullSwitchEffectsGUI(true);
            skinComponent.PopCornSwitchEffectGUI(true);
        }
    }

    private void ReportSaveMeAnalytics(string analyticsKey)
    {
        var statisticsManager = StatisticsManager.Instance;
        var lastCharName = Enum.GetName(typeof(CharacterType), statisticsManager.LastCharacterID);
        var totalGameTime = statisticsManager.TotalGameTime.TotalMinutes;
        // Sends the total play time in minutes and the last character's enum name with the given
        // event key.
        Analytics.CustomEvent(analyticsKey, new Dictionary<string, object>
        {
            {"SumMinutesInGame", totalGameTime},
            {"CharName", lastCharName}
        });
    }

    public void ReviveTokenButton_OnClick()
    {
        // This is reported on every press, even when the player is short of tokens.
        ReportSaveMeAnalytics("saveme.coins");
        // Tokens are only checked here; ReviveLogic takes them after the countdown ends.
        if (StatisticsManager.Instance.ReviveTokens >= savePrice)
        {
            CountDownScreen();
        }
        else
        {
            SoundManager.Instance.Play("no_money");
            reviveButtonTransform.DOShakePosition(0.2f, 1, 10, 90, false, true);
        }
    }

    public void WatchVideo_OnClick()
    {
        // With no network, an info modal opens and the offer timer keeps running.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GenericPanelPopup genericPopup = UIManager.Instance.OpenModal<GenericPanelPopup>();
            genericPopup.SetGenericPopup("ui.popup.nointernet.header", "ui.popup.nointernet.body", "ui.popup.nointernet.button");
        }
        else if (MediationWrapper.IsVideoAvailable())
        {
            // The offer timer stops so it cannot expire while the advert plays.
            isTimerEnable = false;
            // Subscribed only when a video is shown; the handler removes it once its reward
            // callback arrives.
            AdColony.Ads.OnRewardGranted += OnVideoEndedhandler;
            MediationWrapper.ShowVideo();

        }
        else
        {
            GenericPanelPopup genericPopup = UIManager.Instance.OpenModal<GenericPanelPopup>();
            genericPopup.SetGenericPopup("ui.popup.noads.header", "ui.popup.noads.body", "ui.popup.noads.button");
        }
    }

    private void OnVideoEndedhandler(string zoneId, bool success, string name, int amount)
    {
        // A granted reward starts the revive countdown, and a failed one ends the run.
        if (success)
        {
            CountDownScreen();
        }
        else
        {
            GoToResult();
        }
        AdColony.Ads.OnRewardGranted -= OnVideoEndedhandler;
    }

    private void OnVideoEnded()
    {
    }

    private void EnableVideo()
    {
        // The advert button replaces the token button only when the video flag is set and tokens
        // do not cover the price; clearing the flag uses that offer up. In every other case the
        // token button is shown.
        if (StatisticsManager.Instance.IsSaveMeVideo && StatisticsManager.Instance.ReviveTokens < savePrice)
        {
            watchAndReviveButton.gameObject.SetActive(true);
            reviveButton.gameObject.SetActive(false);
            StatisticsManager.Instance.IsSaveMeVideo = false;
        }
        else
        {
            watchAndReviveButton.gameObject.SetActive(false);
            reviveButton.gameObject.SetActive(true);
        }
    }

    public void CloseButton_OnClick()
    {
        // Closing counts as a skip, as the timer running out does.
        ReportSaveMeAnalytics("saveme.skip");
        GoToResult();
    }

    private void ReScalePopUp()
    {
        Transform.DOScale(Vector3.zero, 0.2f);
    }

    private void ReviveCelebration()
    {
        explosions_FX.Play();
        AudioManager.PlayAudioWithKey("death2");
    }
    private void ActiveShieldOnRevive()
    {
         LevelManager.Instance.Character.ActivateShield();
    }

    private void CountDownScreen()
    {
        countDownCanvas.SetActive(true);
        reviveTimerEnable = true;
    }
    
    private void ReviveLogic()
    {
        ReviveCelebration();
        ReScalePopUp();
        // The price is paid here, after the countdown, by the token revive only: its button is
        // offered instead of the advert's, and a revive by the advert is free.
        if (reviveButton.gameObject.activeSelf)
        {
            StatisticsManager.Instance.ReviveTokens -= savePrice;
        }
        // The count shown after paying is never below 0.
        var tokens = StatisticsManager.Instance.ReviveTokens < 0 ? 0 : StatisticsManager.Instance.ReviveTokens;
        // Both buttons stay disabled while the popup closes; the OnHideEnd handler re-enables them
        // and then clears itself.
        reviveButton.enabled = false;
        closeButton.enabled = false;
        reviveTokenLabel.text = tokens.ToString();

        reviveTokensTransform.DOPunchScale(new Vector3(1.2f, 1.2f, 1), fadeDuration, 10, 1);
        isTimerEnable = false;
        reviveTimerEnable = false;

        Action revive = () =>
        {
            gameManager.SaveGame();
            UnpauseOnScreenTapped?.Invoke();

            OnHideEnd = () =>
            {
                reviveButton.enabled = true;
                closeButton.enabled = true;
                OnHideEnd = null;
            };
            Hide();
            ActiveShieldOnRevive();
            SingletonMonoBehaviour<ChunkCleaner>.Instance.Clean();
        };

        // The revive itself runs 0.55 s later, after the celebration and shrink have begun.
        Scheduler.Instance.CallMethodWithDelay(this, revive,.55f);
    }

    private void GoToResult()
    {
        // Both timers stop, so neither can start a second exit once this one has begun.
        isTimerEnable = false;
        reviveTimerEnable = false;
        var args = new Dictionary<string, object>()
        {
            { "Revives", StatisticsManager.Instance.ReviveTokens },
        };
        AnalyticsManager.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_GAME_OVER, args);
        // The session best is raised to the current score first, so the checks below compare
        // against a best that already includes this run.
        StatisticsManager.Instance.SessionHighScore = Mathf.Max(StatisticsManager.Instance.SessionHighScore, StatisticsManager.Instance.Score);


        // The social-login incentive is shown at most once. It needs more than one game this
        // session, the leaderboard already seen, a score below the session best, no gift
        // cloud-saved and no login.
        if (StatisticsManager.Instance.SessionGamesCount > 1 && StatisticsManager.Instance.IsFacebookGiftCloudSaved != 1 && !StatisticsManager.Instance.IsFBIncentivizeShown && StatisticsManager.Instance.IsLeaderBoardShown && StatisticsManager.Instance.Score < StatisticsManager.Instance.SessionHighScore && !StatisticsManager.Instance.IsLoggedToFacebook)
        {
            gameManager.CurrentGameState = GameState.FacebookIncentive;
            StatisticsManager.Instance.IsFBIncentivizeShown = true;
        }
        else if (StatisticsManager.Instance.Score >= StatisticsManager.Instance.SessionHighScore && StatisticsManager.Instance.IsLeaderBoardShown && !StatisticsManager.Instance.IsDailyChallengeCompleted && StatisticsManager.Instance.SessionHighScore > StatisticsManager.Instance.DailyScore)
        {
            StatisticsManager.Instance.SessionHighScore = StatisticsManager.Instance.Score;
            if (StatisticsManager.Instance.SessionHighScore > StatisticsManager.Instance.DailyScore)
            {
                StatisticsManager.Instance.DailyScore = StatisticsManager.Instance.SessionHighScore;
            }
            GameManager.Instance.UpdateDailyChallenge(StatisticsManager.Instance.DailyScore);
            // In this branch the leaderboard modal opens and the game state is left unchanged.
            UIManager.Instance.OpenModal<LeaderBoardPanel>();
        }
        else
        {
            gameManager.CurrentGameState = GameState.Result;
        }
        // The popup hides on every branch.
        Hide();
    }
}
