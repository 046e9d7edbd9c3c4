using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs (and mirrored to the cloud save for the keys it
/// holds), and the counters of the current run and session.
/// </summary>
public class StatisticsManager : SingletonMonoBehaviour<StatisticsManager>
{
    #region Keys

    // Keys that AndroidCloud also keeps; a character's tokens go to the cloud under its ProductID.
    private const string COINS_KEY = "coins";
    private const string HEADSTARTS_KEY = "headstarts";
    private const string REVIVE_TOKENS_KEY = "revive_tokens";
    private const string HIGHSCORE_KEY = "highscore";
    private const string TOTAL_EXPERIENCE_KEY = "total_experience-key";
    private const string FACEBOOK_GIFT_KEY = "facebook_cloud_bool";
    private const string ONBOARDING_SAVED_KEY = "onboarding_save";
    private const string CHARACTER_TOKENS_KEY = "character_tokens_";

    private const string TOTAL_KEY = "total_";
    private const string GAMES_COUNT_KEY = "games_count";
    private const string TOTAL_GAME_SECONDS_KEY = "total_game_seconds";
    private const string SESSION_COUNT_KEY = "session_count";
    private const string FIRST_LAUNCH_KEY = "first_launch_time";
    private const string LAST_DAILY_LOG_KEY = "last_daily_log";
    private const string DAILY_SCORE_KEY = "daily_score";
    private const string DAILY_CHALLENGE_END_KEY = "daily_challenge_end";
    private const string DAILY_CHALLENGE_COMPLETED_KEY = "daily_challenge_completed";
    private const string DAILY_MISSION_COMPLETED_KEY = "daily_mission_completed";
    private const string ONBOARDING_COUNT_KEY = "onboarding_count";
    private const string MISSION_INDEX_KEY = "mission_index";
    private const string COMPLETED_MISSIONS_KEY = "completed_missions";
    private const string LAST_CHARACTER_KEY = "last_character_id";
    private const string OPENED_CHESTS_KEY = "opened_chests_count";
    private const string PURCHASE_RESTORED_KEY = "purchase_restored";
    private const string IAP_COMPLETED_KEY = "iap_completed";
    private const string CHARACTERS_BOUGHT_KEY = "characters_bought_on_bucks";

    private const string SPIN_COST_KEY = "ui.screen.result.spin.cost";

    #endregion
    #region Events

    public static event Action<int> OnCoinsChanged;
    public static event Action<int> OnDistanceChange;
    public static event Action<bool> OnMissionCompleted;
    public static event Action<int> OnLastScoreChanged;

    #endregion
    #region Variables

    private string productID;
    private bool isSilentCoinsChange;
    private bool freeRouletteSpinned;
    private DateTime freeSpinVideoEnd;

    // The run's counters; after the run they hold the last game's values.
    private int runDistance;
    private int lastScore;
    private readonly Dictionary<Condition.PropertyType, int> runPickups = new Dictionary<Condition.PropertyType, int>();
    private float runStartTime;

    private readonly HashSet<int> sessionCharacters = new HashSet<int>();

    #endregion
    #region Player progress

    public int Coins
    {
        get { return PlayerPrefs.GetInt(COINS_KEY); }
        set
        {
            Save(COINS_KEY, value, COINS_KEY);
            if (isSilentCoinsChange)
            {
                isSilentCoinsChange = false;
            }
            else if (OnCoinsChanged != null)
            {
                OnCoinsChanged(value);
            }
        }
    }

    public int Headstarts
    {
        get { return PlayerPrefs.GetInt(HEADSTARTS_KEY); }
        set { Save(HEADSTARTS_KEY, value, HEADSTARTS_KEY); }
    }

    /// <summary>
    /// A decrease while a run goes on (the save-me popup paying) counts as a revive.
    /// </summary>
    public int ReviveTokens
    {
        get { return PlayerPrefs.GetInt(REVIVE_TOKENS_KEY); }
        set
        {
            if (value < ReviveTokens && IsRunGoingOn)
            {
                RevivesUsed++;
            }
            Save(REVIVE_TOKENS_KEY, value, REVIVE_TOKENS_KEY);
        }
    }

    public int HighScore
    {
        get { return PlayerPrefs.GetInt(HIGHSCORE_KEY); }
        set { Save(HIGHSCORE_KEY, value, HIGHSCORE_KEY); }
    }

    public int TotalExperience
    {
        get { return PlayerPrefs.GetInt(TOTAL_EXPERIENCE_KEY); }
        set { Save(TOTAL_EXPERIENCE_KEY, value, TOTAL_EXPERIENCE_KEY); }
    }

    /// <summary>
    /// 1 once the Facebook log-in gift has been given.
    /// </summary>
    public int IsFacebookGiftCloudSaved
    {
        get { return PlayerPrefs.GetInt(FACEBOOK_GIFT_KEY); }
        set { Save(FACEBOOK_GIFT_KEY, value, FACEBOOK_GIFT_KEY); }
    }

    /// <summary>
    /// 1 once the onboarding missions are done; a 1 from the cloud skips them.
    /// </summary>
    public int OnBoardingMissionsSaved
    {
        get { return PlayerPrefs.GetInt(ONBOARDING_SAVED_KEY); }
        set
        {
            Save(ONBOARDING_SAVED_KEY, value, ONBOARDING_SAVED_KEY);
            int onboardingMissions = OnlineSettingsManager.Settings.OnBoardingMissions.Length;
            if (value == 1 && OnboardingCount < onboardingMissions)
            {
                PlayerPrefs.SetInt(ONBOARDING_COUNT_KEY, onboardingMissions);
            }
        }
    }

    /// <summary>
    /// Selects the character whose tokens CharacterTokens sets.
    /// </summary>
    public string ProductID
    {
        set { productID = value; }
    }

    /// <summary>
    /// Sets the tokens of the character selected by ProductID.
    /// </summary>
    public int CharacterTokens
    {
        set { Save(CHARACTER_TOKENS_KEY + productID, value, productID); }
    }

    public int GetCharacterTokens(string productID)
    {
        return PlayerPrefs.GetInt(CHARACTER_TOKENS_KEY + productID);
    }

    /// <summary>
    /// Level L needs 36 + L * L experience to pass; levels start at 1.
    /// </summary>
    public int CurrentLevelFromTotalExperience
    {
        get
        {
            int level = 1;
            int experience = TotalExperience;
            while (experience >= LevelNeed(level))
            {
                experience -= LevelNeed(level);
                level++;
            }
            return level;
        }
    }

    /// <summary>
    /// The experience gained in the current level minus the level's need: from -need up to 0.
    /// </summary>
    public int CurrentLevelExperience
    {
        get
        {
            int level = CurrentLevelFromTotalExperience;
            int experience = TotalExperience;
            for (int i = 1; i < level; i++)
            {
                experience -= LevelNeed(i);
            }
            return experience - LevelNeed(level);
        }
    }

    public int GamesCount
    {
        get { return PlayerPrefs.GetInt(GAMES_COUNT_KEY); }
    }

    /// <summary>
    /// Time spent in runs, over all games.
    /// </summary>
    public TimeSpan TotalGameTime
    {
        get { return TimeSpan.FromSeconds(PlayerPrefs.GetFloat(TOTAL_GAME_SECONDS_KEY)); }
    }

    public int TotalMinutesPlayed
    {
        get { return (int)TotalGameTime.TotalMinutes; }
    }

    public int TotalSessionCount
    {
        get { return PlayerPrefs.GetInt(SESSION_COUNT_KEY); }
    }

    public DateTime FirstLaunchTime
    {
        get { return ReadDate(FIRST_LAUNCH_KEY); }
    }

    public DateTime LastDailyLog
    {
        set { WriteDate(LAST_DAILY_LOG_KEY, value); }
    }

    /// <summary>
    /// No daily log has been sent today.
    /// </summary>
    public bool IsDailyLog
    {
        get { return !PlayerPrefs.HasKey(LAST_DAILY_LOG_KEY) || ReadDate(LAST_DAILY_LOG_KEY).Date != DateTime.Now.Date; }
    }

    /// <summary>
    /// The index of the current onboarding mission; past the last one the onboarding is done.
    /// </summary>
    public int OnboardingCount
    {
        get { return PlayerPrefs.GetInt(ONBOARDING_COUNT_KEY); }
        set
        {
            PlayerPrefs.SetInt(ONBOARDING_COUNT_KEY, value);
            if (value >= OnlineSettingsManager.Settings.OnBoardingMissions.Length)
            {
                OnBoardingMissionsSaved = 1;
            }
        }
    }

    /// <summary>
    /// The index of the current mission in Settings.Missions, once the onboarding is done.
    /// </summary>
    public int MissionIndex
    {
        get { return PlayerPrefs.GetInt(MISSION_INDEX_KEY); }
        set { PlayerPrefs.SetInt(MISSION_INDEX_KEY, value); }
    }

    /// <summary>
    /// Missions whose rewards were claimed.
    /// </summary>
    public int CompletedMissionCount
    {
        get { return PlayerPrefs.GetInt(COMPLETED_MISSIONS_KEY); }
        set { PlayerPrefs.SetInt(COMPLETED_MISSIONS_KEY, value); }
    }

    /// <summary>
    /// Missions passed, claimed or skipped, onboarding included.
    /// </summary>
    public int TotalMissionProgress
    {
        get { return OnboardingCount + MissionIndex; }
    }

    /// <summary>
    /// The character last bought, played when no character is being tried.
    /// </summary>
    public int LastCharacterID
    {
        get { return PlayerPrefs.GetInt(LAST_CHARACTER_KEY); }
        set { PlayerPrefs.SetInt(LAST_CHARACTER_KEY, value); }
    }

    public int OpenedChestsCount
    {
        get { return PlayerPrefs.GetInt(OPENED_CHESTS_KEY); }
        set { PlayerPrefs.SetInt(OPENED_CHESTS_KEY, value); }
    }

    public bool IsPurchaseRestored
    {
        get { return PlayerPrefs.GetInt(PURCHASE_RESTORED_KEY) == 1; }
        set { PlayerPrefs.SetInt(PURCHASE_RESTORED_KEY, value ? 1 : 0); }
    }

    /// <summary>
    /// Purchases the store completed (ShopManager counts them).
    /// </summary>
    public int IAPCompleted
    {
        get { return PlayerPrefs.GetInt(IAP_COMPLETED_KEY); }
        set { PlayerPrefs.SetInt(IAP_COMPLETED_KEY, value); }
    }

    /// <summary>
    /// Characters bought for money (ShopManager counts them).
    /// </summary>
    public int CharactersBoughtOnBucks
    {
        get { return PlayerPrefs.GetInt(CHARACTERS_BOUGHT_KEY); }
        set { PlayerPrefs.SetInt(CHARACTERS_BOUGHT_KEY, value); }
    }

    public int TotalCharactersOwned
    {
        get { return ShopManager.Instance.BoughtCharacters.Count; }
    }

    /// <summary>
    /// The game has no achievements.
    /// </summary>
    public int AchievementsUnlocked
    {
        get { return 0; }
    }

    /// <summary>
    /// No score multiplier boost runs in this game.
    /// </summary>
    public bool IsMultiplierActive
    {
        get { return false; }
    }

    /// <summary>
    /// No video doubles the score in this game.
    /// </summary>
    public int MultiplierVideosWatched
    {
        get { return 0; }
    }

    public bool IsLoggedToFacebook
    {
        get { return Facebook.Unity.FB.IsLoggedIn; }
    }

    public string TestInstance
    {
        get { return OnlineSettingsManager.Settings.TestInstance; }
    }

    #endregion
    #region Daily leaderboard and challenge

    /// <summary>
    /// The best score of the leaderboard's day.
    /// </summary>
    public int DailyScore
    {
        get { return PlayerPrefs.GetInt(DAILY_SCORE_KEY); }
        set { PlayerPrefs.SetInt(DAILY_SCORE_KEY, value); }
    }

    /// <summary>
    /// Time left in the daily leaderboard's day; negative once it is over.
    /// </summary>
    public TimeSpan LastDailyChallengeInterval
    {
        get { return ReadDate(DAILY_CHALLENGE_END_KEY) - DateTime.UtcNow; }
    }

    /// <summary>
    /// The daily leaderboard's reward was given today.
    /// </summary>
    public bool IsDailyChallengeCompleted
    {
        get { return PlayerPrefs.GetInt(DAILY_CHALLENGE_COMPLETED_KEY) == 1; }
        set { PlayerPrefs.SetInt(DAILY_CHALLENGE_COMPLETED_KEY, value ? 1 : 0); }
    }

    /// <summary>
    /// The daily challenge's mission was done today.
    /// </summary>
    public bool IsDailyCompleted
    {
        get { return PlayerPrefs.GetInt(DAILY_MISSION_COMPLETED_KEY) == 1; }
        set { PlayerPrefs.SetInt(DAILY_MISSION_COMPLETED_KEY, value ? 1 : 0); }
    }

    /// <summary>
    /// The daily leaderboard is shown once the high score reaches Settings.minimumScoreToDaily.
    /// </summary>
    public bool IsLeaderBoardShown
    {
        get { return HighScore >= OnlineSettingsManager.Settings.minimumScoreToDaily; }
    }

    /// <summary>
    /// A new leaderboard day of Settings.DailyChallengeTimer seconds starts now.
    /// </summary>
    public void ResetDailyChallenge()
    {
        WriteDate(DAILY_CHALLENGE_END_KEY, DateTime.UtcNow.AddSeconds(OnlineSettingsManager.Settings.DailyChallengeTimer));
    }

    #endregion
    #region Prices and rewards

    public int RouletteCost
    {
        get { return OnlineSettingsManager.Settings.SpinRouletteCost; }
    }

    /// <summary>
    /// Localisation key of the spin button's text.
    /// </summary>
    public string SpinCost
    {
        get { return SPIN_COST_KEY; }
    }

    /// <summary>
    /// Coins to skip a mission.
    /// </summary>
    public int SkipButtonAmount
    {
        get { return ResultPanel.defaultSkipPrice; }
    }

    public int MatchesForTryCharacter
    {
        get { return OnlineSettingsManager.Settings.MatchesForTryCharacter; }
    }

    /// <summary>
    /// Gives the coins for a watched video and returns how many.
    /// </summary>
    public int RewardAdToCoin()
    {
        int reward = OnlineSettingsManager.Settings.AdToCoinsReward;
        Coins += reward;
        ProposalManager.Instance.AdToCoinsTimer.Restart(OnlineSettingsManager.Settings.AdToCoinsCooldown);
        return reward;
    }

    /// <summary>
    /// True while the free spin's video waits for Settings.freeSpinVideoTimer seconds after one
    /// was used, or once set.
    /// </summary>
    public bool IsfreeRouletteSpinned
    {
        get { return freeRouletteSpinned || DateTime.UtcNow < freeSpinVideoEnd; }
        set { freeRouletteSpinned = value; }
    }

    public void ResetFreeSpinVideoTimer()
    {
        freeSpinVideoEnd = DateTime.UtcNow.AddSeconds(OnlineSettingsManager.Settings.freeSpinVideoTimer);
    }

    #endregion
    #region Run and session

    /// <summary>
    /// The character played in the current (or last) run.
    /// </summary>
    public int CurrentCharacterID { get; private set; }

    public int RevivesUsed { get; private set; }

    /// <summary>
    /// Points of the pickups collected in the run.
    /// </summary>
    public int PointsPickupsSession { get; set; }

    /// <summary>
    /// The run's score: its distance and its pickups' points.
    /// </summary>
    public int Score
    {
        get { return runDistance + PointsPickupsSession; }
    }

    /// <summary>
    /// The last run beat the previous high score.
    /// </summary>
    public bool IsNewHighScore { get; private set; }

    public int SessionGamesCount { get; private set; }

    public int SessionHighScore { get; set; }

    public int SessionCharactersCount
    {
        get { return sessionCharacters.Count; }
    }

    public int VideosWatchedPerSession { get; private set; }

    public bool IsTryingCharacter { get; set; }

    public bool IsTryCharacterActive { get; set; }

    public bool IsTryCharacterBeingUsed { get; set; }

    /// <summary>
    /// Runs finished with the character being tried.
    /// </summary>
    public int TryingMatchesFinished { get; set; }

    /// <summary>
    /// The best score with the character being tried.
    /// </summary>
    public int TryCharacterHighScore { get; set; }

    public bool IsSaveMeVideo { get; set; }

    public bool IsFBIncentivizeShown { get; set; }

    public bool IsOpenedCoinsNeeded { get; set; }

    /// <summary>
    /// The result screen's open popup: 0 none, 1 candy reward, 2 gift animation, 3 free gift,
    /// 4 spent tokens.
    /// </summary>
    public int IsPopUpActive { get; set; }

    public bool ClaimingRewards { get; set; }

    /// <summary>
    /// The next change of Coins raises no OnCoinsChanged.
    /// </summary>
    public bool IsSilentCoinsChangeForTransaction
    {
        set { isSilentCoinsChange = value; }
    }

    /// <summary>
    /// A statistic for the missions. Accumulative: the total over all games, the current run
    /// included; otherwise the current run's (after the run, the last game's). The character and
    /// the *LastGame kinds are always the run's.
    /// </summary>
    public int GetStatistic(Condition.PropertyType property, bool accumulative)
    {
        switch (property)
        {
            case Condition.PropertyType.SpecificCharacter:
                return CurrentCharacterID;
            case Condition.PropertyType.GrapeLastGame:
                return RunPickups(Condition.PropertyType.GrapePickUp);
            case Condition.PropertyType.PineappleLastGame:
                return RunPickups(Condition.PropertyType.PineapplePickUp);
            case Condition.PropertyType.ShieldLastGame:
                return RunPickups(Condition.PropertyType.ShieldPickUp);
            case Condition.PropertyType.StrawberryLastGame:
                return RunPickups(Condition.PropertyType.StrawberryPickUp);
            case Condition.PropertyType.Distance:
                return accumulative ? PlayerPrefs.GetInt(TOTAL_KEY + property) : runDistance;
            default:
                return accumulative ? PlayerPrefs.GetInt(TOTAL_KEY + property) : RunPickups(property);
        }
    }

    /// <summary>
    /// A pickup of the given kind was collected in the run.
    /// </summary>
    public void AddPickup(Condition.PropertyType kind, int amount = 1)
    {
        runPickups[kind] = RunPickups(kind) + amount;
        AddToTotal(kind, amount);
    }

    public void AddDistance(int units)
    {
        runDistance += units;
        AddToTotal(Condition.PropertyType.Distance, units);
        if (OnDistanceChange != null)
        {
            OnDistanceChange(runDistance);
        }
    }

    /// <summary>
    /// A run starts and is counted: its counters start from zero, with the character it is played with.
    /// </summary>
    public void StartRun()
    {
        ResetStatistics();
        PlayerPrefs.SetInt(GAMES_COUNT_KEY, GamesCount + 1);
        SessionGamesCount++;
        ShopItemCharacter tryCharacter = ProposalManager.Instance.TryCharacter;
        CurrentCharacterID = IsTryingCharacter && tryCharacter != null ? tryCharacter.ID : LastCharacterID;
        sessionCharacters.Add(CurrentCharacterID);
        runStartTime = Time.time;
    }

    /// <summary>
    /// The run is over: its time and the high score are kept.
    /// </summary>
    public void EndRun()
    {
        PlayerPrefs.SetFloat(TOTAL_GAME_SECONDS_KEY, (float)TotalGameTime.TotalSeconds + Time.time - runStartTime);

        int score = Score;
        IsNewHighScore = score > HighScore;
        if (IsNewHighScore)
        {
            HighScore = score;
        }
        if (IsTryingCharacter)
        {
            TryingMatchesFinished++;
            TryCharacterHighScore = Mathf.Max(TryCharacterHighScore, score);
        }
        // A leaderboard day that is over starts anew.
        if (LastDailyChallengeInterval.TotalSeconds < 0)
        {
            DailyScore = 0;
            GameManager.Instance.UpdateDailyChallenge(0);
            IsDailyChallengeCompleted = false;
            ResetDailyChallenge();
        }
    }

    /// <summary>
    /// The score of the last game, shown on the result screen.
    /// </summary>
    public int LastScore
    {
        get { return lastScore; }
        set
        {
            lastScore = value;
            if (OnLastScoreChanged != null)
            {
                OnLastScoreChanged(value);
            }
        }
    }

    /// <summary>
    /// Clears the run's counters.
    /// </summary>
    public void ResetStatistics()
    {
        runDistance = 0;
        runPickups.Clear();
        PointsPickupsSession = 0;
        RevivesUsed = 0;
        if (OnDistanceChange != null)
        {
            OnDistanceChange(runDistance);
        }
    }

    public void ReportMissionCompleted()
    {
        if (OnMissionCompleted != null)
        {
            OnMissionCompleted(true);
        }
    }

    #endregion
    #region Methods

    protected override void Awake()
    {
        base.Awake();
        PlayerPrefs.SetInt(SESSION_COUNT_KEY, TotalSessionCount + 1);
        if (!PlayerPrefs.HasKey(FIRST_LAUNCH_KEY))
        {
            WriteDate(FIRST_LAUNCH_KEY, DateTime.Now);
        }
        if (!PlayerPrefs.HasKey(DAILY_CHALLENGE_END_KEY))
        {
            ResetDailyChallenge();
        }
        AdColony.Ads.OnRewardGranted += Ads_OnRewardGranted;
    }

    void OnDestroy()
    {
        AdColony.Ads.OnRewardGranted -= Ads_OnRewardGranted;
    }

    private void Ads_OnRewardGranted(string zoneId, bool success, string name, int amount)
    {
        if (success)
        {
            VideosWatchedPerSession++;
        }
    }

    private bool IsRunGoingOn
    {
        get
        {
            GameManager gameManager = GameManager.InstanceIfExist;
            return gameManager != null &&
                (gameManager.CurrentGameState == GameState.Game || gameManager.CurrentGameState == GameState.Popup);
        }
    }

    private int RunPickups(Condition.PropertyType kind)
    {
        int count;
        runPickups.TryGetValue(kind, out count);
        return count;
    }

    private void AddToTotal(Condition.PropertyType property, int amount)
    {
        PlayerPrefs.SetInt(TOTAL_KEY + property, PlayerPrefs.GetInt(TOTAL_KEY + property) + amount);
    }

    private static int LevelNeed(int level)
    {
        return 36 + level * level;
    }

    /// <summary>
    /// Keeps the value, and mirrors it to the cloud save once that is set up.
    /// </summary>
    private static void Save(string key, int value, string cloudKey)
    {
        PlayerPrefs.SetInt(key, value);
        AndroidCloud cloud = AndroidCloud.InstanceIfExist;
        if (cloud != null && cloud.isInitialized)
        {
            CloudManager.SetInt(cloudKey, value);
        }
    }

    private static DateTime ReadDate(string key)
    {
        long ticks;
        long.TryParse(PlayerPrefs.GetString(key), out ticks);
        return new DateTime(ticks);
    }

    private static void WriteDate(string key, DateTime date)
    {
        PlayerPrefs.SetString(key, date.Ticks.ToString());
    }

    #endregion
}
