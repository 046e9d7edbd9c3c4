/*
 * Runs the post-game result screen. On Init it subscribes to score and timer events and hides
 * every proposal row. If at least one game has been played, it then shows the chosen rows one
 * after another with staggered delays, and SetProposalResult fills each row's text. The button
 * handlers lead to restart, headstart, roulette, mission claim or skip, rewarded video, free gift
 * and character purchase flows, and most of them swap an entry in selectedProposals so the list
 * matches what is on screen. Rewarded videos share the afterVideoAction field, which is set before
 * a video starts and read by OnVideoEnded when the reward callback arrives. The popup flows set
 * StatisticsManager.IsPopUpActive, Update reads it to decide what Escape does, and Finish must
 * follow Init to remove the subscriptions Init adds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using DG.Tweening;
using AdColony;
using Facebook.Unity;
using System;

/// <summary>
/// Panel занимается обработкой всех состояний на пост-игровом экране
/// </summary>
public class ResultPanel : PanelBase
{
    #region Texts keys
    /// <summary>
    /// Localisation keys. InitializeLayouterWithCharacter uses BUY_NOW_KEY and LAST_CHANCE_KEY as
    /// format strings filled with the candy bonus, and ShowMessage shows HEADSTART_KEY when no
    /// headstarts are left.
    /// </summary>
    private const string BUY_NOW_KEY = "ui.screen.result.proposal.tryforfree.buynow";
    private const string LAST_CHANCE_KEY = "ui.screen.result.proposal.lastchance";
    private const string HEADSTART_KEY = "ui.screen.taptostart.headstart";
    #endregion

    /// <summary>
    /// Animator bool parameter of the gift. Show sets it false to reset the present, and
    /// PlayGiftOpening sets it true to start the opening animation.
    /// </summary>
    public static string IS_OPEN_PRESENT_KEY = "IsOpen";

    #region Animation settings

    /// <summary>
    /// Anchored Y that Show snaps the button strip to before tweening it back to 0.
    /// </summary>
    private float ButtonsHiddenPosition = -200f;
    /// <summary>
    /// Free gift timings in seconds. FreeGift_OnClick chains the move and the scale tweens.
    /// PlayGiftOpening then counts from the end of the scale: open animation at 0.6, particle
    /// effect at 0.6 + 0.36 = 0.96, popup at 0.96 + 0.65 = 1.61.
    /// </summary>
    private float giftScaleDuration = 0.35f;
    private float giftMoveDuration = 0.35f;
    private float giftAnimationDelay = 0.6f;
    private float giftFXDelay = 0.36f;
    private float giftPopupDelay = 0.65f;

    #endregion
    #region Texts and buttons

    /// <summary>
    /// Анимированные роллеты при наличии достаточного кол-ва монет
    /// </summary>
    [HeaderAttribute("RouletteHolders")]
    [SerializeField]
    private List<GameObject> Roulettes;

    public RectTransform content;

    /// <summary>
    /// Shown instead of scrollViewParent by PresentFacebookProposal when the Facebook SDK reports
    /// no login.
    /// </summary>
    public RectTransform notConnected;



    /// <summary>
    /// title screenshot изображение картинки которое заворачивается в блок данных с описанием
    /// </summary>
    [SerializeField]
    private Texture2D imageShared;
    
    /// <summary>
    /// StarBackButton Кнопка Home 
    /// </summary>
    [SerializeField]
    private Button StartPanelButton;

    /// <summary>
    /// Кнопка Menu Play перезапускает игру
    /// </summary>
    [SerializeField]
    private Button PlayButton;
    /// <summary>
    /// Кнопка игры с пэдвижкой для перемещения в прошлую самую выгодную позицию
    ///
    /// </summary>
    [SerializeField]
    private Button HeadstartButton;

    /// <summary>
    /// Кнопка пропуска миссии
    /// </summary>
    public Button SkipMissionButton;

    /// <summary>
    /// Матниш кнопок
    /// </summary>
    [SerializeField]
    private RectTransform Buttons;

    /// <summary>
    /// Лента которая пребывает в панеле после окончания игры
    /// </summary>
    [SerializeField]
    private RectTransform Ribbon;

    /// <summary>
    /// Метка с результатам игры после её завершения 
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI ScoreLabel;

    /// <summary>
    /// Метка стоимости рулетки
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI CostRouletteLabel;


    /// <summary>
    /// Метка стоимости пропуска миссии
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI CostSkipLabel;
    /// <summary>
    /// Метка стоимости спина рулетки
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI Spintext;

    /// <summary>
    /// Метка для попапа 
    /// </summary>
    [SerializeField]
    private RectTransform Missionlabel;

    /// <summary>
    /// Hidden by ShowProposalResult each time the proposal rows are shown.
    /// </summary>
    [HeaderAttribute("Only Text")]
    [SerializeField]
    private TextMeshProUGUI OnlyTextLabel;

    [SerializeField]
    private string[] textKeys;

    /// <summary>
    /// Every proposal row the screen can show. GetProposal returns the first entry whose Type
    /// matches, so a second row with the same type is never reached, and a type with no row gives
    /// null.
    /// </summary>
    [SerializeField]
    private List<Proposal> proposals;

    /// <summary>
    /// Parents for the instantiated character model: this one for the try-for-free row,
    /// BuyCharacterHolder for the buy row.
    /// </summary>
    [HeaderAttribute("CharacterHolders")]
    [SerializeField]
    private RectTransform TryCharacterHolder;

    [SerializeField]
    private RectTransform BuyCharacterHolder;

    /// <summary>
    /// 3D gift model. Show resets it to local position (-100, 0, -500) and scale 45, and
    /// FreeGift_OnClick then flies it toward the panel.
    /// </summary>
    [SerializeField]
    private Transform GiftTransform;

    /// <summary>
    /// Played by PlayGiftOpening 0.96 s after the gift's scale tween finishes.
    /// </summary>
    [SerializeField]
    private ParticleSystem openPresentEffect;

    [SerializeField]
    private Animator presentAnimator;

    /// <summary>
    /// Shared material whose main texture Show replaces with a random entry of giftTextures each
    /// time the panel appears.
    /// </summary>
    [SerializeField]
    private Material giftMaterial;

    /// <summary>
    /// Must have at least one entry, because Show indexes it with a random value in 0 to Length -
    /// 1.
    /// </summary>
    [SerializeField]
    private Texture[] giftTextures;


    /// <summary>
    /// Filled by GetCharacterprice with the store's localized price for the shown character's
    /// product.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI characterPricelabel;

    /// <summary>
    /// Set to the localized try-for-free text, a space and the shown character's localized name.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI tryForFreeLabel;

    /// <summary>
    /// Shown by ShowSkipButton only once OnboardingCount is past the onboarding missions.
    /// </summary>
    [SerializeField]
    private GameObject SkipButton;

    /// <summary>
    /// Premium видео или сбор монет
    /// </summary>
    [SerializeField]
    private GameObject rouletteCostObject;


    /// <summary>
    /// Premium видео или сбор монет
    /// </summary>
    [SerializeField]
    private GameObject videoWatchObject;

    /// <summary>
    /// протокол для хэдстарта 
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI HeadstartAmountLabel;


    /// <summary>
    /// Хэлстарт значок
    /// </summary>
    [SerializeField]
    private GameObject HeadstartAmount;

    /// <summary>
    /// Label that ShowMessage blinks a short text on.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI TapToFlyLabel;

    /// <summary>
    /// Share button image. It is hidden in Initialize and shown only while the last score is at
    /// least the high score.
    /// </summary>
    [SerializeField]
    private Image shareLink;

    /// <summary>
    ///  Панель для добавления записей таблицы лидеров
    /// </summary>
    public HorizontalLayoutGroup scrollView;


    /// <summary>
    /// Leaderboard container, active only when PresentFacebookProposal finds the player logged in.
    /// </summary>
    public GameObject scrollViewParent;

    #endregion
    #region AdsVariables

    /// <summary>
    /// Selects which reward OnVideoEnded grants. It is set before a video is shown and reset to
    /// None after each handled reward and on every Init.
    /// </summary>
    private AfterVideoAction afterVideoAction;

    #endregion

    private Sequence playButtonSequence;
    /// <summary>
    /// Labels of the FreeGiftTimer and MissionNextTimer rows, cached in Initialize. The timer
    /// handlers write hh:mm:ss into them on each tick.
    /// </summary>
    private TextMeshProUGUI FreeGiftTimerLabel;
    private TextMeshProUGUI NextMissionTimerLabel;

    /// <summary>
    /// Promocion
    /// </summary>
    public TextMeshProUGUI FacebookproposalLabel;

    /// <summary>
    /// Proposal types currently on screen, in display order. The list is null until
    /// ShowProposalResult first fills it from ProposalManager. Row swaps go through
    /// UpdateSelectedProposal, and the timer handlers test it with Contains.
    /// </summary>
    private List<ProposalMenuType> selectedProposals;

    private bool isTryCharacterActive = false;
    /// <summary>
    /// Set true only when the buy row is built after the trial matches have run out. It is reset on
    /// every InitializeLayouterWithCharacter call.
    /// </summary>
    private bool isLastChance = false;
    /// <summary>
    /// Tells ShowSkipButton whether it has already placed the mission label. The first call places
    /// it at x = 0 or 69, and later calls after onboarding move it to 388.
    /// </summary>
    private bool missionTransModified = false;
    /// <summary>
    /// Character model instance created for the try or buy row. The old instance is destroyed
    /// before a new one is made, and its ProductID and ShopItemID are used for the purchase and the
    /// analytics events.
    /// </summary>
    private ShopItemCharacter shopItemCharacter;

    /// <summary>
    /// Java class name that ShareButton_OnClick passes to AndroidPlugin.CallStatic, together with
    /// the static method name in SHARING_IMAGE.
    /// </summary>
    public static string SHARING_MANAGER = "com.veltano.android.SharingManager";

    public static string SHARING_IMAGE = "ShareImage";

    #region Initialization
    /// <summary>
    /// Настройка для кнопок миссии 
    /// </summary>
    public static int defaultSkipPrice = 10;

    /// <summary>
    /// Localisation key of the text that comes before the high score in the share message.
    /// </summary>
    private const string SHARE_POSTFIX_KEY = "ui.popup.highscore.share.postfix";
    private const string SHARE_IMAGE_PATH = "share_image.png";

    /// <summary>
    /// Инициализация всех кнопок(префаб) 
    /// </summary>
    /// 

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);

        // Re-enables the headstart button one second later through the Scheduler. Init schedules
        // the same step each time the screen opens.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            HeadstartButton.enabled = true;

        }, 1f);



        //Добавление обработчиков события для кнопок
        StartPanelButton.onClick.AddListener(StartPanel_OnClick);
        // Each Initialize call adds the listeners again, and nothing in this class removes them.
        // Init and Finish only manage the event subscriptions.
        PlayButton.onClick.AddListener(Play_OnClick);
        HeadstartButton.onClick.AddListener(Headstart_OnClick);
        // Mission skip Event
        SkipMissionButton.onClick.AddListener(SkipMission_OnClick);
        // The share button's Button component sits on the same object as the shareLink image.
        shareLink.GetComponent<Button>().onClick.AddListener(ShareButton_OnClick);
        // Every proposal type wired here must have a row in proposals, because the GetProposal
        // result is used directly.
        GetProposal(ProposalMenuType.AdToCoins).Button.onClick.AddListener(AdCoins_OnClick);
        GetProposal(ProposalMenuType.FreeGift).Button.onClick.AddListener(FreeGift_OnClick);
        GetProposal(ProposalMenuType.RouletteSpin).Button.onClick.AddListener(Roulette_OnClick);
        GetProposal(ProposalMenuType.MissionClaim).Button.onClick.AddListener(MissionClaim_OnClick);
        GetProposal(ProposalMenuType.TryForFree).Button.onClick.AddListener(TryFree_OnClick);
        GetProposal(ProposalMenuType.BuyTriedCharacter).Button.onClick.AddListener(BuyCharacter_OnClick);
        GetProposal(ProposalMenuType.RateUs).Button.onClick.AddListener(RateUs_OnClick);
        // Closing either character row acts like the Home button: it clears the trial state and
        // restarts through GameManager.
        GetProposal(ProposalMenuType.TryForFree).CloseButton.onClick.AddListener(StartPanel_OnClick);
        GetProposal(ProposalMenuType.BuyTriedCharacter).CloseButton.onClick.AddListener(StartPanel_OnClick);

        // Only the labels of the timer rows are kept. The timer handlers use them without looking
        // the rows up again.
        FreeGiftTimerLabel = GetProposal(ProposalMenuType.FreeGiftTimer).Label;
        NextMissionTimerLabel = GetProposal(ProposalMenuType.MissionNextTimer).Label;

        // Sets the cost and spin texts up front. SetRouletteModel then picks the roulette model
        // and the video-or-cost badge for the current coin count.
        CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();
        Spintext.text = LocalisationManager.Instance.GetTextByKey(StatisticsManager.Instance.SpinCost);
        SetRouletteModel();
        ShowSkipButton();
        // Kept hidden until StatisticsManager_OnLastScoreChanged reports a score that reaches the
        // high score.
        shareLink.gameObject.SetActive(false);
    }
    #endregion
    #region Base
    /// <summary>
    /// Базовый метод для селектора, для кнопки блока
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Refreshes the headstart badge from StatisticsManager every time the screen opens.
        UpdateHeadstartLabel(StatisticsManager.Instance.Headstarts);

        SetRouletteModel();
        // Finish removes these three subscriptions. Without a matching Finish, a second Init would
        // make each handler run twice per event.
        StatisticsManager.OnLastScoreChanged += StatisticsManager_OnLastScoreChanged;
        // Timer ticks update the countdown labels. At zero, each handler swaps its timer row for
        // the row that is now ready.
        ProposalManager.Instance.FreeChestTimer.OnTimerChanged += FreeChestTimer_OnTimerChanged;
        ProposalManager.Instance.NextMissionTimer.OnTimerChanged += NextMissionTimer_OnTimerChanged;

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {

            HeadstartButton.enabled = true;

        }, 1f);

        // Drops any video reward still pending from an earlier visit, so a late callback grants
        // nothing.
        afterVideoAction = AfterVideoAction.None;
        var games = StatisticsManager.Instance.GamesCount;
        // Hides all rows at once without animation. The chosen rows then animate in from
        // ShowProposalResult.
        HideProposals();
        playButtonSequence.Kill();

        // When no games have been played, no proposal rows are shown.
        if (games > 0)
        {
            ShowProposalResult();
        }
        //в рулетке блок (бесплатно + за монеты)
        StatisticsManager.Instance.IsSaveMeVideo = true;
        RouletteManager.Instance.givingCandies = false;

    }

    /// <summary>
    /// Базовый метод для удаления события и прочего после завершения игры
    /// </summary>
    public override void Finish()
    {
        base.Finish();
        // Removes the same three subscriptions that Init added.
        StatisticsManager.OnLastScoreChanged -= StatisticsManager_OnLastScoreChanged;
        ProposalManager.Instance.FreeChestTimer.OnTimerChanged -= FreeChestTimer_OnTimerChanged;
        ProposalManager.Instance.NextMissionTimer.OnTimerChanged -= NextMissionTimer_OnTimerChanged;
    }

    /// <summary>
    /// Для перемещений на начальную точку экрана селектора после завершения игры с результатом
    /// </summary>
    protected override void Show()
    {
        base.Show();

        // A zero duration snaps the strip to -200 first, so the 0.4 s OutExpo tween always slides
        // up from the same start. The true argument makes DOTween snap positions to whole units.
        Buttons.DOAnchorPosY(ButtonsHiddenPosition, 0f);
        Buttons.DOAnchorPosY(0f, 0.4f, true).SetEase(Ease.OutExpo);

        // The integer Random.Range excludes its upper bound. With 4 textures the index is 0 to 3.
        int currentGift = UnityEngine.Random.Range(0, giftTextures.Length);
        giftMaterial.mainTexture = giftTextures[currentGift];
        // Puts the gift back to its start pose and closed state so a previous open animation or
        // flight does not carry over.
        GiftTransform.localPosition = new Vector3(-100f, 0f, -500f);
        GiftTransform.localScale = new Vector3(45f, 45f, 45f);
        presentAnimator.SetBool(IS_OPEN_PRESENT_KEY, false);
        presentAnimator.Play("GiftIdle");
    }

    /// <summary>
    /// Public entry point to the protected Hide of the base panel.
    /// </summary>
    public void HidenMethod()
    {
        Hide();
    }

    /// <summary>
    /// Public entry point to the protected Show, which also resets the buttons and the gift.
    /// </summary>
    public void ShowMethod()
    {
        Show();
    }


    /// <summary>
    /// стоимость цены мисии
    /// </summary>
    public void SetPrice()
    {
        // Shows the coin cost of skipping the current mission. It is called each time the mission
        // progress row is filled.
        CostSkipLabel.text = StatisticsManager.Instance.SkipButtonAmount.ToString();
    }

    public void UnlistenFB()
    {

    }

    /// <summary>
    /// Для установки продукта по id
    /// </summary>
    public string GetBuyableString()
    {
        // Needs shopItemCharacter to have been created by InitializeLayouterWithCharacter. Before
        // that, reading ProductID throws.
        return shopItemCharacter.ProductID;
    }

    /// <summary>
    /// Для установки метки с ценой персонажа
    /// </summary>
    void GetCharacterprice()
    {
        

        string ProductID = GetBuyableString();
       
        // ShopManager supplies the price already localized for the store.
        string localizedPrice = ShopManager.Instance.GetLocalizedPrice(ProductID);


        characterPricelabel.text = localizedPrice;
    }

    /// <summary>
    ///обработка состояний кнопок навигации перед селектором  
    /// </summary>
    void Update()
    {
 
        // Unity maps the Android back button to KeyCode.Escape, so this routes the hardware back
        // key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // IsPopUpActive decides what Escape closes. 0 or an unknown value goes back, 1, 3 and
            // 4 close their popup, and 2 blocks Escape during the gift and coins animations.
            switch (StatisticsManager.Instance.IsPopUpActive)
            {
                default:
                    SingletonMonoBehaviour<GameManager>.Instance.AndroidbackButton(GameState.Result);
                    break;
                case 0:
                    SingletonMonoBehaviour<GameManager>.Instance.AndroidbackButton(GameState.Result);
                    break;

                case 1:
                    // Closes the mission reward popup opened by MissionClaim_OnClick.
                    SingletonMonoBehaviour<UIManager>.Instance.CloseModal<CandyRewardPopup>();
                    break;
                case 2:
                    break;
                case 3:
                    // Closes the gift popup opened by OpenFreeGiftPopup.
                    SingletonMonoBehaviour<UIManager>.Instance.CloseModal<FreeGiftPanelPopup>();
                    break;
                case 4:
                    // Closes the confirmation popup that Roulette_OnClick opens before the first
                    // paid spin.
                    SingletonMonoBehaviour<UIManager>.Instance.CloseModal<SpentTokensPanelPopup>();
                    break;
            }
        }



    }
    #endregion
    #region Init
    /// <summary>
    /// Событие начала запуска для кнопки меню
    /// </summary>
    void StartPanel_OnClick()
    {
        // RestartGame here only clears the trial state and logs analytics. GameManager performs
        // the actual restart.
        RestartGame();
        SingletonMonoBehaviour<GameManager>.Instance.RestartGame();

    }
    /// <summary>
    ///  подпрограмма для  играть из пользовательского интерфейса
    /// </summary>
    void Play_OnClick()
    {
        // Clears the trial state first, then resets run statistics, chunk generation and
        // environment skins before the new run starts.
        RestartGame();
        StatisticsManager.Instance.ResetStatistics();
        SingletonMonoBehaviour<GameManager>.Instance.IsTapToStartScreenExist = true; //bool for simple tap to start
        LevelManager.Instance.Level.CurrentChunkSpawner.ResetGeneration(true);
        ChunkSpawner.Instance.isCandyChunk = true;
        EnvironmentSkinManager.Instance.ResetSkinChange();
            // StartRun is scheduled 0.05 s later, not called directly, so the distance panel
            // opened on the next line is already up when the run starts.
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, SingletonMonoBehaviour<GameManager>.Instance.StartRun, 0.05f); 
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<DistancePanel>();
    }

    /// <summary>
    /// Перезапуск игры и реакция на закрытие окна
    /// </summary>
    private void RestartGame()
    {
        // Called first by Home, Play and Headstart, so every exit from this screen goes through
        // this trial bookkeeping.
        ChunkSpawner.Instance.isCandyChunk = true;
        // The trial character is released unless a trial is in progress. A trial started by
        // TryFree therefore survives the restart.
        if (!StatisticsManager.Instance.IsTryingCharacter)
        {
            ProposalManager.Instance.ReleaseTryCharacter();
        }
        // This flag is set in SetProposalResult just before InitializeLayouterWithCharacter
        // creates shopItemCharacter, so its ShopItemID is available for the log.
        if (StatisticsManager.Instance.IsTryCharacterActive)
        {
            var analyticContent = new Dictionary<string, object>
            {
                { "CharacterShownID", shopItemCharacter.ShopItemID }
            };
            SingletonMonoBehaviour<AnalyticsManager>.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_TRY_CHARACTER, analyticContent);
        }
    }

    /// <summary>
    /// Клик по кнопке хэдстарта
    /// </summary>
    void Headstart_OnClick()
    {
        RestartGame();
        // With headstarts left, the run restarts at the headstart only while the game is still in
        // the Result state. Once the state has changed, a second tap does nothing.
        if (StatisticsManager.Instance.Headstarts > 0)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Result)
                return;

            HeadstartManager.Instance.Init();
            SingletonMonoBehaviour<GameManager>.Instance.HeadRestart();
        }
        else
        {
            // With no headstarts, a blinking message says so instead of starting a run.
            ShowMessage(LocalisationManager.Instance.GetTextByKey(HEADSTART_KEY));
        }

        // Refreshed in both cases so the badge follows the current total.
        UpdateHeadstartLabel(StatisticsManager.Instance.Headstarts);
    }

    /// <summary>
    /// Обновление лэйбла для кол-ва хедстаров у котов
    /// </summary>
    public void UpdateHeadstartLabel(int headstartCount)
    {

        // The badge is hidden at zero. For 3 headstarts it shows "3".
        HeadstartAmount.SetActive(headstartCount > 0);
        HeadstartAmountLabel.text = headstartCount.ToString();
    }

    /// <summary>
    /// Animated text
    /// </summary>
    /// <param name="message"></param>
    private void ShowMessage(string message)
    {
        // Kills earlier tweens on the label so overlapping messages do not fight over its alpha.
        TapToFlyLabel.DOKill();
        TapToFlyLabel.text = message;
        // The zero-duration fades with delays make the text blink: visible at 0 s, hidden at 0.2,
        // visible at 0.3, hidden at 0.5, visible at 0.6. The text is cleared at 1.0 s.
        TapToFlyLabel.DOFade(1, 0);
        TapToFlyLabel.DOFade(0, 0).SetDelay(0.2f);
        TapToFlyLabel.DOFade(1, 0).SetDelay(0.3f);
        TapToFlyLabel.DOFade(0, 0).SetDelay(0.5f);
        TapToFlyLabel.DOFade(1, 0).SetDelay(0.6f);
        TapToFlyLabel.DOFade(1, 0).SetDelay(1.0f).OnComplete(() =>
        {
            TapToFlyLabel.text = string.Empty;
        });
    }


    #endregion
    #region Proposals

    /// <summary>
    /// Обработчик видео за монетки
    /// </summary>
    /// <param name="zoneId"></param>
    /// <param name="success"></param>
    /// <param name="name"></param>
    /// <param name="amount"></param>
    private void OnAdCoinsVideoEndedHandler(string zoneId, bool success, string name, int amount)
    {
        // On success, the shared OnVideoEnded grants the reward chosen by afterVideoAction, which
        // AdCoins_OnClick set to AdToCoin.
        if (success)
        {
            OnVideoEnded();
        }
        else
        {
            // On failure the row comes back. Mapping AdToCoins to itself changes nothing in the
            // list, and the row reappears 0.5 s later.
            UpdateSelectedProposal(ProposalMenuType.AdToCoins, ProposalMenuType.AdToCoins);

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                ShowProposal(ProposalMenuType.AdToCoins, 0f);
            }, 0.5f);
        }

        // Removed after either outcome, so one click pays out at most once.
        Ads.OnRewardGranted -= OnAdCoinsVideoEndedHandler;

    }
    void AdCoins_OnClick()
    {
        // Checks for no network first, then for video availability. Either failure only opens a
        // generic popup from localisation keys and leaves the row visible.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup(
                "ui.popup.nointernet.header",
                "ui.popup.nointernet.body",
                "ui.popup.nointernet.button");
        }
        else if (MediationWrapper.IsVideoAvailable())
        {
            // The row stays hidden while the video plays. OnAdToCoin later shows the completed row
            // in its place.
            HideProposal(ProposalMenuType.AdToCoins);

            // The handler is added only when a video is shown; it removes itself when the reward
            // callback arrives.
            Ads.OnRewardGranted += OnAdCoinsVideoEndedHandler;
            // Set before ShowVideo so the reward callback can find it.
            afterVideoAction = AfterVideoAction.AdToCoin;

            MediationWrapper.ShowVideo();
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup(
                "ui.popup.noads.header",
                "ui.popup.noads.body",
                "ui.popup.noads.button");
        }
    }

    /// <summary>
    /// Обработка клика подарка после завершения игры
    /// </summary>
    void FreeGift_OnClick()
    {
        SingletonMonoBehaviour<AnalyticsManager>.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_FREE_GIFT);
        ProposalManager.Instance.PickupFreeChest(true);
        // Input stays off for the whole gift animation and comes back only in OpenFreeGiftPopup. A
        // value of 2 makes Escape do nothing meanwhile.
        SingletonMonoBehaviour<UIManager>.Instance.SetInput(false);
        StatisticsManager.Instance.IsPopUpActive = 2;
        // The target is the panel's world position with z set to 85, so the gift flies toward the
        // panel.
        Vector3 targetPosition = Transform.position;
        targetPosition.z = 85f;
        // Move, then scale to 70, chained by OnComplete, then PlayGiftOpening. With the default
        // timings the popup opens 0.35 + 0.35 + 1.61 = 2.31 s after the click.
        GiftTransform.DOMove(targetPosition, giftMoveDuration).OnComplete(() =>
        {
            GiftTransform.DOScale(70f, giftScaleDuration).OnComplete(PlayGiftOpening);
        });
    }

    /// <summary>
    /// For select proposal
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    private bool UpdateSelectedProposal(ProposalMenuType from, ProposalMenuType to)
    {
        // Replaces only the first occurrence of from. It returns false and changes nothing when
        // from is not listed, and selectedProposals must already be filled.
        int index = selectedProposals.IndexOf(from);
        if (index >= 0)
        {
            selectedProposals[index] = to;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Для открытия всплывающего окна подарка
    /// </summary>
    private void OpenFreeGiftPopup()
    {

        // A value of 3 lets Escape close the gift popup.
        StatisticsManager.Instance.IsPopUpActive = 3;

        FreeGiftPanelPopup popup = UIManager.Instance.OpenModal<FreeGiftPanelPopup>();
        // Turns back on the input that FreeGift_OnClick turned off.
        SingletonMonoBehaviour<UIManager>.Instance.SetInput(true);
        // When the popup closes, the next free chest notification is registered and the gift row
        // is replaced by the row that ProposalManager now picks for the top row.
        popup.OnPopupHide +=() =>
        {
            NotifyManager.Instance.TryToRegisterForLocalNotifications();
            NotifyManager.Instance.RegisterFreeChestNotification();

            HideProposal(ProposalMenuType.FreeGift);
            ProposalMenuType type = ProposalManager.Instance.GetTopRowMenuType();

            SetProposalResult(type);

            // The replacement row and the list swap follow 0.5 s after the gift row starts hiding.
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                ShowProposal(type, 0f);
                UpdateSelectedProposal(ProposalMenuType.FreeGift, type);
            }, 0.5f);
        };
    }

    /// <summary>
    /// For roulette onclick
    /// </summary>
    void Roulette_OnClick()
    {
        // Refreshes the cost labels and the model first, so the screen and the checks below see
        // the same coin count.
        SetRouletteModel();

        // OpenedChestsCount counts spins started from here. The confirmation popup appears only on
        // the very first paid spin, and the count goes up once the spin is confirmed or made.
        if (StatisticsManager.Instance.Coins >= StatisticsManager.Instance.RouletteCost)
        {
            if (StatisticsManager.Instance.OpenedChestsCount == 0)
            {
                string spintext = LocalisationManager.Instance.GetTextByKey("ui.spinroulettedesc");
                int cost = StatisticsManager.Instance.RouletteCost;
                spintext = string.Format(spintext, cost.ToString());

                StatisticsManager.Instance.IsPopUpActive = 4;
                SpentTokensPanelPopup popup = SingletonMonoBehaviour<UIManager>.Instance.OpenModal<SpentTokensPanelPopup>();
                popup.SetPopup("ui.spinroulette", spintext, cost.ToString(), StatisticsManager.Instance.Coins.ToString(),
                    SpentTokensPanelPopup.TokenType.Coin, () =>
                    {
                        // The spin count goes up and the roulette opens only if the player
                        // confirms in the popup.
                        StatisticsManager.Instance.OpenedChestsCount++;
                        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Roulette;
                    });
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Roulette;
                StatisticsManager.Instance.OpenedChestsCount++;
            }
        }
        else if (StatisticsManager.Instance.Coins < StatisticsManager.Instance.RouletteCost && StatisticsManager.Instance.OpenedChestsCount >= 1 && !StatisticsManager.Instance.IsfreeRouletteSpinned)
        {
            // The player is short of coins, has spun at least once and has no free spin taken, so
            // a rewarded video gives a free spin. SetRouletteModel shows the video badge under the
            // same conditions.
            ShowFreeRouletteVideo();
        }
        else
        {
            // In every other case a sound plays, the distance panel closes and the player goes to
            // the shop with IsOpenedCoinsNeeded set.
            SingletonMonoBehaviour<SoundManager>.Instance.Play("no_money", false);

            SingletonMonoBehaviour<UIManager>.Instance.CloseModal<DistancePanel>();

            StatisticsManager.Instance.IsOpenedCoinsNeeded = true;
            SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Shop;
        }

    }
    /// <summary>
    /// Для оперделения какую рулетку покажет модель рулетки 
    /// </summary>
    public void SetRouletteModel()
    {
       
        var coins = StatisticsManager.Instance.Coins;
        

        CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();

        Spintext.text = LocalisationManager.Instance.GetTextByKey (StatisticsManager.Instance.SpinCost);

        // The video badge replaces the cost badge exactly when Roulette_OnClick would offer the
        // free-spin video.
        if (coins < StatisticsManager.Instance.RouletteCost &&
            StatisticsManager.Instance.OpenedChestsCount >= 1 && !StatisticsManager.Instance.IsfreeRouletteSpinned)
        {
            rouletteCostObject.SetActive(false);
            videoWatchObject.SetActive(true);
        }
        else
        {
            rouletteCostObject.SetActive(true);
            videoWatchObject.SetActive(false);
        }


        // costInterval[1], [2] and [3] split coins into four bands. Each band grows one roulette
        // model to scale 6 and shrinks the other three to zero over 0.5 s. With bounds 100, 500
        // and 1000, 50 coins shows model 0, 700 shows model 2 and 1000 shows model 3. The bounds
        // must increase for exactly one band to match. Roulettes needs four entries, and
        // costInterval[0] is not read.
        if (coins < OnlineSettingsManager.Settings.costInterval[1])
        {

            Roulettes[0].transform.DOScale(new Vector3(6f, 6f, 6f), 0.5f);
            Roulettes[1].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[2].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[3].transform.DOScale(Vector3.zero, 0.5f);
        }
        if (coins >= OnlineSettingsManager.Settings.costInterval[1] && coins < OnlineSettingsManager.Settings.costInterval[2])
        {
            Roulettes[1].transform.DOScale(new Vector3(6f, 6f, 6f), 0.5f);
            Roulettes[2].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[3].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[0].transform.DOScale(Vector3.zero, 0.5f);

        }
        if (coins >= OnlineSettingsManager.Settings.costInterval[2] && coins < OnlineSettingsManager.Settings.costInterval[3])
        {
            Roulettes[2].transform.DOScale(new Vector3(6f, 6f, 6f), 0.5f);
            Roulettes[3].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[0].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[1].transform.DOScale(Vector3.zero, 0.5f);
        }
        if (coins >= OnlineSettingsManager.Settings.costInterval[3])
        {
            Roulettes[3].transform.DOScale(new Vector3(6f, 6f, 6f), 0.5f);
            Roulettes[0].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[1].transform.DOScale(Vector3.zero, 0.5f);
            Roulettes[2].transform.DOScale(Vector3.zero, 0.5f);
        }

    }

    void ShowFreeRouletteVideo()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup(
                "ui.popup.nointernet.header",
                "ui.popup.nointernet.body",
                "ui.popup.nointernet.button");
        }
        else if (MediationWrapper.IsVideoAvailable())
        {
            // Uses the shared handler. With FreeSpin set, OnVideoEnded opens a free spin on the
            // roulette popup.
            Ads.OnRewardGranted += OnVideoEndedEventhandler;
            afterVideoAction = AfterVideoAction.FreeSpin;
            MediationWrapper.ShowVideo();
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup(
                "ui.popup.noads.header",
                "ui.popup.noads.body",
                "ui.popup.noads.button");
        }
    }
    /// <summary>
    /// Получение награды за выполненную миссию
    /// </summary>
    void MissionClaim_OnClick()
    {
        // A value of 1 lets Escape close the candy reward popup opened below.
        StatisticsManager.Instance.IsPopUpActive = 1;
        // Read before ClaimRewards runs, so the amount comes from the mission being claimed.
        int reward = MissionManager.Instance.CurrentMission.GetCoinReward();

        MissionManager.Instance.ClaimRewards();

        HideProposal(ProposalMenuType.MissionClaim);

        // GetMiddleRowMenuType(true) picks what replaces the claim row. Its text is filled before
        // it is shown, and its entry takes the claim row's place in the list.
        ProposalMenuType type = ProposalManager.Instance.GetMiddleRowMenuType(true);
        SetProposalResult(type);

        ShowProposal(type, 0f);
        UpdateSelectedProposal(ProposalMenuType.MissionClaim, type);
        Debug.Log(type);
        CandyRewardPopup popup = UIManager.Instance.OpenModal<CandyRewardPopup>();
        string missionAmount = LocalisationManager.Instance.GetTextByKey("missions.rewardsdesc");
        popup.SetCandyPopup(reward, "missions.rewards", missionAmount,
            "ui.popup.noads.button");

        // After the claim, the roulette model and labels are recomputed from the current coins,
        // and the skip button and mission label are placed again.
        SetRouletteModel();
        CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();
        Spintext.text = LocalisationManager.Instance.GetTextByKey(StatisticsManager.Instance.SpinCost);

        ShowSkipButton();
    }

    /// <summary>
    /// Skips the mission for coins; the mission row then shows what comes next, as after a claim.
    /// </summary>
    void SkipMission_OnClick()
    {
        // Compares TotalMissionProgress before and after SkipMission. If it is unchanged, the
        // mission row stays as it is.
        int missions = StatisticsManager.Instance.TotalMissionProgress;
        MissionManager.Instance.SkipMission();
        if (missions == StatisticsManager.Instance.TotalMissionProgress)
        {
            return;
        }
        HideProposal(ProposalMenuType.MissionProgress);
        ProposalMenuType type = ProposalManager.Instance.GetMiddleRowMenuType(true);
        UpdateSelectedProposal(ProposalMenuType.MissionProgress, type);
        SetProposalResult(type);
        // Shown after 0.5 s, whereas the claim path shows its replacement at once.
        ShowProposal(type, 0.5f);
    }

    /// <summary>
    /// Просмотр видео, чтобы бесплатно попробовать персонажа
    /// </summary>
    void TryFree_OnClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GenericPanelPopup popup = SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>();
            popup.SetGenericPopup(
                "ui.popup.nointernet.header",
                "ui.popup.nointernet.body",
                "ui.popup.nointernet.button");
        }
        else if (MediationWrapper.IsVideoAvailable())
        {

            // Subscribes before the video starts. afterVideoAction is assigned after ShowVideo,
            // and OnVideoEnded reads it when the reward callback runs.
            Ads.OnRewardGranted += OnVideoEndedEventhandler;
            AdvertisingManager.Instance.AnalyticsVideoType = "video.freetry";
            MediationWrapper.ShowVideo();

            AnalyticsManager.Instance.LogFBEvent("VideoWatched", "TryCharacter");
            afterVideoAction = AfterVideoAction.TryFree;
        }
        else
        {
            GenericPanelPopup popup = SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>();
            popup.SetGenericPopup(
                "ui.popup.noads.header",
                "ui.popup.noads.body",
                "ui.popup.noads.button");
        }
    }


    /// <summary>
    /// Онклик для покупки из стора
    /// </summary>
    void BuyCharacter_OnClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup(
                "ui.popup.nointernet.header",
                "ui.popup.nointernet.body",
                "ui.popup.nointernet.button");
        }
        else
        {

            // The result handlers go on ProposalManager's TryCharacter item, not on the
            // instantiated copy. Whichever handler fires removes both.
            ProposalManager.Instance.TryCharacter.OnItemPurchased += Character_OnItemPurchased;
            ProposalManager.Instance.TryCharacter.OnItemPurchaseFailed += Character_OnItemPurchaseFailed;


            // Refreshes the price label from the store before the purchase starts.
            GetCharacterprice();

            // Buys by the product ID of the character instance shown in the row.
            ShopManager.Instance.BuyProductID(GetBuyableString());

            // Ends the trial before the purchase result is known: the finished-match count is set
            // to the limit and the active flag is cleared.
            StatisticsManager.Instance.TryingMatchesFinished = StatisticsManager.Instance.MatchesForTryCharacter;
            StatisticsManager.Instance.IsTryCharacterActive = false;
            UIManager.Instance.CloseModal<FreeGiftPanelPopup>();
        }
    }

    /// <summary>
    /// Обработчик кнопки оценки 
    /// </summary>
    void RateUs_OnClick()
    {
        AnalyticsManager.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_RATE);
        RateMeManager.Instance.RateAppAction();
    }

    void FacebookLeaderBoard()
    {
        if (!FB.IsLoggedIn)
        {
            FBManager.Instance.FBLogIn();
        }
    }

    #endregion
    #region Proposal Setup
    /// <summary>
    /// Для обработка текущего статуса баллов
    /// </summary>
    private void StatisticsManager_OnLastScoreChanged(int lastScore)
    {
        string label = lastScore.ToString();
        // A tie counts as a high score. With HighScore 120, a score of 120 takes this branch and
        // shows the share button, and 119 takes the plain score branch.
        if (lastScore >= StatisticsManager.Instance.HighScore)
        {
            label = string.Format("{0}: {1}", LocalisationManager.Instance.GetTextByKey("ui.screen.result.highscore"), label);
            shareLink.gameObject.SetActive(true);
        }
        else
        {
            label = string.Format("{0}: {1}", LocalisationManager.Instance.GetTextByKey("ui.screen.result.score"), label);
            shareLink.gameObject.SetActive(false);
        }

        ScoreLabel.text = label;
    }

    /// <summary>
    /// Для показа выбранных предложений
    /// </summary>
    void ShowProposalResult()
    {
        OnlyTextLabel.gameObject.SetActive(false);

        ChunkCleaner.Instance.Clean();

        // The proposal list is rebuilt after a popup, Facebook incentive or tap-to-start state (a
        // run's end), or on first use. Otherwise the list from the last showing is kept, including
        // entries swapped by UpdateSelectedProposal.
        if (SingletonMonoBehaviour<GameManager>.Instance.PreviousGameState == GameState.Popup ||
            selectedProposals == null || SingletonMonoBehaviour<GameManager>.Instance.PreviousGameState == GameState.TapToStart ||
            SingletonMonoBehaviour<GameManager>.Instance.PreviousGameState == GameState.FacebookIncentive)
        {
            // A rebuild replaces any swaps made with UpdateSelectedProposal during the previous
            // showing.
            selectedProposals = ProposalManager.Instance.GetSelectedMenuTypes();
        }

        // Rows start 0.15 s apart in list order, so the third row starts at 0.3 s.
        float delay = 0f;

        // Cleared before the loop. SetProposalResult sets it again if a try or buy row is in the
        // list.
        StatisticsManager.Instance.IsTryCharacterActive = false;
        foreach (ProposalMenuType selectedProposal in selectedProposals)
        {
            ShowProposal(selectedProposal, delay);
            delay += 0.15f;
            SetProposalResult(selectedProposal);
        }
    }

    /// <summary>
    /// Для показа кнопки после миссии 
    /// </summary>
    private void ShowSkipButton()
    {
        // Onboarding lasts while OnboardingCount is at most OnBoardingMissions.Length - 1. With 7
        // onboarding missions, counts 0 to 6 hide the skip button, and the first call centres the
        // mission label at x = 0.
        if (StatisticsManager.Instance.OnboardingCount <= OnlineSettingsManager.Settings.OnBoardingMissions.Length - 1)
        {
            SkipButton.SetActive(false);
            if (!missionTransModified)
            {
                Missionlabel.localPosition = new Vector3(0f, 11f, 0f);
                missionTransModified = true;
            }
        }
        else
        {
            // After onboarding, the first placement is x = 69 next to the skip button. Once
            // missionTransModified is set, every later call after onboarding uses x = 388, whether
            // the first placement was 0 or 69.
            if (!missionTransModified)
            {
                Missionlabel.localPosition = new Vector3(69f, 11f, 0f);
                missionTransModified = true;
            }
            else
            {
                Missionlabel.localPosition = new Vector3(388f, 11f, 0f);
            }
            SkipButton.SetActive(true);
        }
    }
    /// <summary>
    /// Инициализация текста предложения.  
    /// </summary>
    void SetProposalResult(ProposalMenuType type)
    {
        // Fills the timer label at once from the current value instead of waiting for the next
        // tick.
        if (type == ProposalMenuType.FreeGiftTimer)
        {
            int freeChestSecTimer = (int)ProposalManager.Instance.FreeChestTimer.TimerInSeconds;

            FreeChestTimer_OnTimerChanged(freeChestSecTimer);
        }

        // Try and buy rows mark the trial as on display and build the character model for the row.
        if (type == ProposalMenuType.BuyTriedCharacter || type == ProposalMenuType.TryForFree)
        {
            StatisticsManager.Instance.IsTryCharacterActive = true;
            InitializeLayouterWithCharacter(type);
        }
        if (type == ProposalMenuType.MissionClaim)
        {
            Proposal proposal = GetProposal(ProposalMenuType.MissionClaim);
            Mission mission = MissionManager.Instance.CurrentMission;
            string missionText = LocalisationManager.Instance.GetTextByKey("missions.oncomplete");

            // The completion text takes the objective value as {0} and the first objective's Value
            // as {1}.
            missionText = string.Format(missionText, mission.GetObjectiveValue(), mission.Objectives[0].Value);

            proposal.Label.text = missionText;
        }
        else if (type == ProposalMenuType.MissionProgress)
        {
            SetMissionProgressProposal();
        }
        else if (type == ProposalMenuType.MissionNextTimer)
        {
            SetMissionTimerProposal();
        }

        if (type == ProposalMenuType.RouletteSpin)
        {
            CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();
            Spintext.text = LocalisationManager.Instance.GetTextByKey(StatisticsManager.Instance.SpinCost);

            SetRouletteModel();
        }


        // Runs for every type, so the roulette labels and model follow the coin count after any
        // row is filled.
        CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();
        Spintext.text = LocalisationManager.Instance.GetTextByKey(StatisticsManager.Instance.SpinCost);

        SetRouletteModel();
    }

    public void PresentFacebookProposal()
    {
        // Logged-in players get the leaderboard, which FBLeaderboardManager initializes. Others
        // see the not-connected panel.
        if (FB.IsLoggedIn)
        {
            scrollViewParent.SetActive(true);
            notConnected.gameObject.SetActive(false);
            FBLeaderboardManager.Instance.Initialize();
        }
        else
        {
            scrollViewParent.SetActive(false);
            notConnected.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Для показа предложения для миссии
    /// </summary>
    public void SetMissionProgressProposal()
    {
        Proposal proposal = GetProposal(ProposalMenuType.MissionProgress);
        Mission mission = MissionManager.Instance.CurrentMission;
        string missionText = LocalisationManager.Instance.GetTextByKey(mission.Description);

        // Mission 29 uses a fixed localisation key instead of its own description. Both branches
        // format {0} as current/target, for example "3/10", and {1} as the first objective's
        // Value.
        if (mission.ID == 29)// Find shields
        {
            missionText = LocalisationManager.Instance.GetTextByKey("missions.collect.shields");
            missionText = string.Format(missionText, mission.GetObjectiveCurrentValue() + "/" + mission.GetObjectiveValue(),
                mission.Objectives[0].Value);

            proposal.Label.text = CheckCharacterName(missionText);
        }
        else
        {
            missionText = string.Format(missionText, mission.GetObjectiveCurrentValue() + "/" + mission.GetObjectiveValue(),
                mission.Objectives[0].Value);
    
            proposal.Label.text = CheckCharacterName(missionText);
        }

        // Marks the mission as shown and refreshes the skip price label.
        mission.HasBeenShowed = true;
        SetPrice();

    }
    private string CheckCharacterName(string reference)
    {
        // Only the first SpecificCharacter objective adds a name. With none, the text is returned
        // unchanged.
        foreach (Condition objective in MissionManager.Instance.CurrentMission.Objectives)
        {
            if (objective.Property == Condition.PropertyType.SpecificCharacter)
            {
                Debug.Log("Gona set this " + reference);
                reference = appendCharacterName(reference, objective);
                break;
            }
        }
        return reference;
    }
    private string appendCharacterName(string reference, Condition objective)
    {

        Debug.Log("reference: " + reference);

        // At OnboardingCount 7 a fixed suffix is appended without looking up BoughtCharacters.
        if (StatisticsManager.Instance.OnboardingCount == 7) return reference + " WITH SMELLY CAT";


        // The character whose ID equals the objective's Value must be among BoughtCharacters. Its
        // localized name is upper-cased with the invariant culture and appended after " WITH ".
        string char_name = ShopManager.Instance.BoughtCharacters.Find(item => (item.ID == objective.Value)).LocalizedName.ToUpperInvariant();

         

        return reference + " WITH " + char_name;


    }
    /// <summary>
    /// Для обновления таймера следующей миссии
    /// </summary>
    private void SetMissionTimerProposal()
    {
        // Casting to int drops the fraction of a second. Calling the tick handler once fills the
        // label right away.
        int nextMissionSecTimer = (int)ProposalManager.Instance.NextMissionTimer.TimerInSeconds;

        NextMissionTimer_OnTimerChanged(nextMissionSecTimer);
    }

    /// <summary>
    /// Для демонстрации предложения 
    /// </summary>
    /// <param name="type"></param>
    /// <param name="delay"></param>
    public void ShowProposal(ProposalMenuType type, float delay = 0f)
    {
        Proposal proposal = GetProposal(type);
        // A type with no row is ignored.
        if (proposal != null)
        {
            proposal.Show(delay);
        }
    }

    public void HideProposal(ProposalMenuType type)
    {
        Proposal proposal = GetProposal(type);
        if (proposal != null)
        {
            // Single rows hide with an animation, while HideProposals hides all rows instantly.
            proposal.AnimatedHide();
        }
    }

    void HideProposals()
    {
        foreach (Proposal proposal in proposals)
        {
            proposal.Hide();
        }
    }
    /// <summary>
    /// Для определения типа предложения
    /// </summary>
    Proposal GetProposal(ProposalMenuType type)
    {
        // FirstOrDefault returns null for a type with no row.
        return proposals.FirstOrDefault(t => t.Type == type);
    }
    /// <summary>
    /// Получение вознаграждения за просмотр видео
    /// </summary>
    void OnAdToCoin()
    {
        // A value of 2 blocks Escape until the completed row appears 0.5 s later, when it goes
        // back to 0.
        StatisticsManager.Instance.IsPopUpActive = 2;
        SingletonMonoBehaviour<AnalyticsManager>.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_AD_TO_COINS);
        // The returned coin amount is what the AdToCoinsComplete row shows.
        int reward = StatisticsManager.Instance.RewardAdToCoin();

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        { Proposal proposal = GetProposal(ProposalMenuType.AdToCoinsComplete);
            proposal.Label.text = reward.ToString();
            proposal.Show(0f);
            // Swapping the entry makes a later showing of the same list keep the completed row.
            UpdateSelectedProposal(ProposalMenuType.AdToCoins, ProposalMenuType.AdToCoinsComplete);
            StatisticsManager.Instance.IsPopUpActive = 0;

            SetRouletteModel();
        }, 0.5f);
           

        CostRouletteLabel.text = StatisticsManager.Instance.RouletteCost.ToString();
        Spintext.text = LocalisationManager.Instance.GetTextByKey(StatisticsManager.Instance.SpinCost);
    }

    private void FreeChestTimer_OnTimerChanged(int time)
    {

       

        // Splits a second count into h/m/s: 125 s gives 0 h, 2 min, 5 s.
        int hours = time / 60 / 60;
        int minutes = (time - hours * 60 * 60) / 60;
        int sec = (time - hours * 60 * 60 - minutes * 60);

        // The hh format shows only the hours part and drops whole days, so 90000 s (25 h) shows
        // 01:00:00.
        TimeSpan ts = new TimeSpan(hours, minutes, sec);

        FreeGiftTimerLabel.text = string.Format("{0:hh\\:mm\\:ss}", ts);

       

        // All three parts share the sign of time, so the sum is zero only when exactly 0 seconds
        // are left.
        if (hours + minutes + sec == 0)
        {
            // The gift row replaces the timer row only if the timer row is listed, at least one
            // game has been played and some character is still unbought.
            if (selectedProposals.Contains(ProposalMenuType.FreeGiftTimer) && StatisticsManager.Instance.GamesCount > 0 && ShopManager.Instance.NoBoughtCharacters.Count > 0)
            {
                HideProposal(ProposalMenuType.FreeGiftTimer);

                // The free gift row appears 0.5 s after the timer row starts hiding.
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
               {
                   ShowProposal(ProposalMenuType.FreeGift);
               }, 0.5f);
            }
        }
    }

    /// <summary>
    /// Обновление таймера следующей миссии.
    /// </summary>
    private void NextMissionTimer_OnTimerChanged(int time)
    {
        // Same hour, minute and second split as the free chest timer. For example, 3725 s gives 1
        // h, 2 min, 5 s.
        int hours = time / 60 / 60;
        int minutes = (time - hours * 60 * 60) / 60;
        int sec = (time - hours * 60 * 60 - minutes * 60);

        TimeSpan ts = new TimeSpan(hours, minutes, sec);

        NextMissionTimerLabel.text = string.Format("{0:hh\\:mm\\:ss}", ts);

        if (hours + minutes + sec == 0)
        {
            // At zero, the list entry becomes MissionProgress at once. The row is shown 0.5 s
            // later and its text filled right after.
            if (selectedProposals.Contains(ProposalMenuType.MissionNextTimer))
            {
                HideProposal(ProposalMenuType.MissionNextTimer);
                UpdateSelectedProposal(ProposalMenuType.MissionNextTimer, ProposalMenuType.MissionProgress);

                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    ShowProposal(ProposalMenuType.MissionProgress);
                    SetProposalResult(ProposalMenuType.MissionProgress);
                }, 0.5f);
            }
        }
    }

    /// <summary>
    /// Layout skinnengComponent 
    /// </summary>
    /// 
    private void InitializeLayouterWithCharacter(ProposalMenuType type)
    {
        Transform stock = null;

        // Reset on every call. Only the buy path after the trial runs out sets it.
        isLastChance = false;
        // Only one model exists at a time, so the old instance is destroyed before the new one is
        // created.
        if (shopItemCharacter != null)
        {
            Destroy(shopItemCharacter.gameObject);
        }

        switch (type)
        {
            case ProposalMenuType.BuyTriedCharacter:
                stock = BuyCharacterHolder;
                // Both paths instantiate a copy of ProposalManager's TryCharacter.
                shopItemCharacter = Instantiate<ShopItemCharacter>(ProposalManager.Instance.TryCharacter);


                string key = null;

                // With MatchesForTryCharacter 3 and at least 3 matches finished, the last-chance
                // text is used and the trial counters reset. Fewer matches give the buy-now text.
                // Both texts take the candy bonus as {0}.
                if (StatisticsManager.Instance.TryingMatchesFinished >= StatisticsManager.Instance.MatchesForTryCharacter)
                {
                    key = LAST_CHANCE_KEY;
                    StatisticsManager.Instance.IsTryingCharacter = false;
                    StatisticsManager.Instance.TryingMatchesFinished = 0;
                    isLastChance = true;
                }
                else
                {
                    key = BUY_NOW_KEY;
                }

                GetProposal(ProposalMenuType.BuyTriedCharacter).Label.text = string.Format(LocalisationManager.LocalizedStringOrSource(key), OnlineSettingsManager.Settings.CandyBonusCharacterPurchase);
                break;
            case ProposalMenuType.TryForFree:
                stock = TryCharacterHolder;

                shopItemCharacter = Instantiate<ShopItemCharacter>(ProposalManager.Instance.TryCharacter);

                tryForFreeLabel.text = LocalisationManager.Instance.GetTextByKey("ui.screen.result.proposal.tryforfree") + " " + shopItemCharacter.LocalizedName;
                // Records GameManager's date as the last time a try was offered.
                ProposalManager.Instance.LastTryCharacter = SingletonMonoBehaviour<GameManager>.Instance.Date;
                break;
        }

        // Only SetProposalResult calls this, and only for the two types above, so stock and
        // shopItemCharacter are set here.
        Transform item = shopItemCharacter.transform;
        item.parent = stock;
        item.localScale = new Vector3(90f, 90f, 90f);
        item.localPosition = new Vector3(0f, 0f, 0f);
        // Scaled to 90 and centred in its holder. Characters that report NeedsSpecialRotation get
        // the (0, -30, 35) pose, and others get (5, 35, 10).
        item.localEulerAngles = (shopItemCharacter.NeedsSpecialRotation()) ? new Vector3(0f, -30f, 35f) : new Vector3(5f, 35f, 10f);

        // Turns off the particle children so their effects do not play inside the UI.
        ParticleSystem[] particles = shopItemCharacter.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(false);
        }

        SkinComponent skin = shopItemCharacter.SkinComponent;
        if (skin != null)
        {
            skin.SwitchEffectsGUI(true);
            skin.SkullSwitchEffectsGUI(true);
            skin.PopCornSwitchEffectGUI(true);
        }

        // Fills the price label for the new character's product.
        GetCharacterprice();
    }

    /// <summary>
    /// Видеообработчик
    /// </summary>
    private void OnVideoEndedEventhandler(string zoneId, bool success, string name, int amount)
    {
        // Success goes through OnVideoEnded, which also unsubscribes. Failure puts the game back
        // in the Result state and unsubscribes here.
        if (success)
        {
            OnVideoEnded();
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Result;
            Ads.OnRewardGranted -= OnVideoEndedEventhandler;
        }
    }

    /// <summary>
    /// To process after video actions.
    /// </summary>
    private void OnVideoEnded()
    {
        switch (afterVideoAction)
        {
            case AfterVideoAction.TryFree:
                // TryFree flags the trial as in use, zeroes the trial high score, destroys the
                // current character and restarts the game.
                StatisticsManager.Instance.IsTryCharacterBeingUsed = true;
                StatisticsManager.Instance.IsTryingCharacter = true;
                StatisticsManager.Instance.TryCharacterHighScore = 0;
                Destroy(LevelManager.Instance.Character.gameObject);
                SingletonMonoBehaviour<GameManager>.Instance.RestartGame();
                break;
            case AfterVideoAction.AdToCoin:
                OnAdToCoin();
                break;
            case AfterVideoAction.None:
                break;
            case AfterVideoAction.FreeSpin:
                (UIManager.Instance.GetModal<RoulettePanelPopup>()).ShowFree();
                // FreeSpin opens a free spin on the roulette popup, brings back the cost badge and
                // resets the free-spin video timer and flag.
                rouletteCostObject.SetActive(true);
                videoWatchObject.SetActive(false);
                StatisticsManager.Instance.ResetFreeSpinVideoTimer();
                StatisticsManager.Instance.IsfreeRouletteSpinned = false;
                break;

        }

        // Cleared after any case, so a later callback without a new click grants nothing.
        afterVideoAction = AfterVideoAction.None;
        // Removes this handler. The AdToCoins path uses its own handler, which removes itself.
        Ads.OnRewardGranted -= OnVideoEndedEventhandler;
    }

    void OnVideoError(string error)
    {
        Debug.Log("IronSource video error: " + error);
        SingletonMonoBehaviour<GameManager>.Instance.RestartGame();
    }
    /// <summary>
    /// Новый персонаж обработчик 
    /// </summary>
    /// <param name="shopItem"></param>
    public void Character_OnItemPurchased(ShopItem shopItem)
    {
        // Releases the trial, opens the bought character and records it as the last character
        // used.
        ProposalManager.Instance.ReleaseTryCharacter();

        ShopItemCharacter purchasedCharacter = ((ShopItemCharacter)shopItem);
        purchasedCharacter.OpenCharacter();
        StatisticsManager.Instance.LastCharacterID = (int)purchasedCharacter.CharacterType;

        // Removes both handlers from the item that fired.
        shopItem.OnItemPurchased -= Character_OnItemPurchased;
        shopItem.OnItemPurchaseFailed -= Character_OnItemPurchaseFailed;


        // Trial counters reset because the character is now owned.
        StatisticsManager.Instance.TryingMatchesFinished = 0;
        StatisticsManager.Instance.IsTryingCharacter = false;

        AudioManager.PlayAudioWithKey("get_character_rare");

        int addCoins = 0;

        if (addCoins > 0)
        {
            // IsSilentCoinsChangeForTransaction is a flag to hide silent coin notification
            StatisticsManager servce = StatisticsManager.Instance;
            servce.IsSilentCoinsChangeForTransaction = true;
            servce.Coins += addCoins;
        }

        // Returns to the start screen 0.1 s later through StartPanel_OnClick.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => { StartPanel_OnClick(); }, 0.1f);

        SingletonMonoBehaviour<GameCenterManager>.Instance.ReportCharactersCount(ShopManager.Instance.BoughtCharacters.Count);
        // analytics
        StatisticsManager service = StatisticsManager.Instance;
        string eventKey = null;
        // The first and second purchases log charbuy.first and charbuy.second with the owned
        // character count and total minutes played. Other counts log nothing.
        switch (service.CharactersBoughtOnBucks)
        {
            case 1:
                eventKey = "charbuy.first";
                break;
            case 2:
                eventKey = "charbuy.second";
                break;
        }
        if (eventKey != null)
        {
            var analyticContent = new Dictionary<string, object>
            {
                { "SumCharsOpened" , ShopManager.Instance.BoughtCharacters.Count},
                { "SumMinutesInGame" , service.TotalGameTime.TotalMinutes }
            };

            UnityEngine.Analytics.Analytics.CustomEvent(eventKey, analyticContent);
        }

        string characterePurchased = Enum.GetName(typeof(CharacterType), purchasedCharacter.CharacterType);

        if (addCoins > 0)
        {
            var analyticContent = new Dictionary<string, object>
            {
                { "SumMinutesInGame" , service.TotalGameTime.TotalMinutes },
                 { "BestScore" , service.HighScore }
            };

            UnityEngine.Analytics.Analytics.CustomEvent("charbuy.offer.name." + characterePurchased, analyticContent);
        }

        // Both the shown and the chosen ID are the displayed instance's ShopItemID.
        var content = new Dictionary<string, object>
        {
            { "CharacterShownID", shopItemCharacter.ShopItemID },
            { "CharacterChosenID", shopItemCharacter.ShopItemID }
        };
        SingletonMonoBehaviour<AnalyticsManager>.Instance.LogFlowEvent(AnalyticsManager.EVENT_FLOW_TRY_CHARACTER, content);
    }

    /// <summary>
    /// Если мы не можем оплатить покупку 
    /// </summary>
    /// <param name="shopItem"></param>
    private void Character_OnItemPurchaseFailed(ShopItem shopItem)
    {
        // Only unsubscribes. The trial that BuyCharacter_OnClick ended stays ended.
        shopItem.OnItemPurchased -= Character_OnItemPurchased;
        shopItem.OnItemPurchaseFailed -= Character_OnItemPurchaseFailed;
    }
    #endregion

    /// <summary>
    /// Поделиться рекордом с картинкой
    /// </summary>
    public void ShareButton_OnClick()
    {
        // The message is the localized postfix, a space and the high score, for example "<postfix>
        // 250".
        int score = StatisticsManager.Instance.HighScore;
        string share = LocalisationManager.LocalizedStringOrSource(SHARE_POSTFIX_KEY) + " " + score.ToString();

        // EncodeToPNG needs a readable texture. The PNG bytes go to the Android plugin together
        // with the text.
        byte[] imageBytes = imageShared.EncodeToPNG();

        AndroidPlugin.Instance.CallStatic(SHARING_MANAGER, SHARING_IMAGE, share, imageBytes);
    }

    void PlayGiftOpening()
    {
        // Counted from the call: open animation and sound at 0.6 s, particles at 0.96 s, popup at
        // 1.61 s.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                presentAnimator.SetBool(IS_OPEN_PRESENT_KEY, true);
                SingletonMonoBehaviour<SoundManager>.Instance.Play("gift", false);
            },
            giftAnimationDelay);
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, openPresentEffect.Play,
            giftAnimationDelay + giftFXDelay);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, OpenFreeGiftPopup,
            giftAnimationDelay + giftFXDelay + giftPopupDelay);
    }

    void OpenPresent()
    {
        presentAnimator.SetBool(IS_OPEN_PRESENT_KEY, true);
        SingletonMonoBehaviour<SoundManager>.Instance.Play("gift", false);
    }
}
