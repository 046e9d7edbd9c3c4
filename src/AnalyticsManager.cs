/*
 * Collects gameplay and session statistics and sends them as analytics events to Flurry,
 * EventLogger and Facebook. Awake starts the Flurry session and requests geodata. When the geodata
 * arrives, OnGeodataReady sets up the web client, the online settings and EventLogger, fills the
 * shared commonData and then marks the manager ready. Until then, LogEvent, LogFlowEvent,
 * LogFBEvent and LogFBPurchase queue their calls in stackedLogs, and the queue is replayed in
 * order once setup ends. The pause and resume callbacks log session end and session start events
 * built from StatisticsManager counters.
 */
using FlurryAnalitycs;
using Seltalio.Common.Backend;
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalio.Common.HTTP;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;
public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{

    /// <summary>
    /// Sent with every LogEvent call as the ENV entry of commonData.
    /// </summary>
    const string ENVIRONMENT = "Development";
    public const string EVENT_FLIGHT = "FlightEvent";
    public const string EVENT_ROULETTE = "RouletteEvent";
    public const string EVENT_IAP = "IAPEvent";
    public const string EVENT_SESSION_START = "SessionEventStart";
    public const string EVENT_SESSION_END = "SessionEventEnd";
    /// <summary>
    /// Names of UI screen and ad flow events; LogFlowEvent sends events only to Flurry.
    /// </summary>
    public const string EVENT_FLOW_FRONT_UI = "UI_Screen_FrontUI";
    public const string EVENT_FLOW_CHANGE_CHARACTER = "UI_Screen_ChangeCharacterUI";
    public const string EVENT_FLOW_SCORE_MULTIPLAYER = "Ad_ScoreMultiplier";
    public const string EVENT_FLOW_GAME_OVER = "UI_Screen_GameoverUI";
    public const string EVENT_FLOW_RATE = "UI_Screen_Rate";
    public const string EVENT_FLOW_TRY_CHARACTER = "UI_Screen_TryCharacter";
    public const string EVENT_FLOW_SHOP = "UI_Screen_Shop";
    public const string EVENT_FLOW_COMPLETE_MISSION = "UI_ScreenCompleteMission";
    public const string EVENT_FLOW_SPIN_ROULETTE = "UI_Screen_SpinRoulette";
    public const string EVENT_FLOW_AD_TO_COINS = "UI_Screen_AdToCoins";
    public const string EVENT_FLOW_FREE_GIFT = "UI_Screen_Free_Gift";

    private const string FLURRY_ANDROID_KEY = "FLURRY_ANDROID_KEY_PLACEHOLDER";
    private const string FLURRY_IOS_KEY = "FLURRY_IOS_KEY_PLACEHOLDER";
    private const string KILO_ONLINESETTINGS_BASEURL = "https://copter-onlinesettings.example";
    private const string KILO_LOG_BASEURL = "http://copter-logger.example";
    /// <summary>
    /// Passed to the web client as the app identifier in OnGeodataReady.
    /// </summary>
    private const string KILO_APPID = "copter";

    public const string END_OF_RUN = "End_Of_Run";
    public const string SESSION_ENDED = "Session_Ended";

    /// <summary>
    /// False until OnGeodataReady finishes setup; while it is false, the gated log methods queue
    /// their calls instead of sending them.
    /// </summary>
    private bool isReady;
    /// <summary>
    /// Values merged into every LogEvent payload; they are added once in OnGeodataReady and
    /// refreshed by OnlineSettingsDownloaded.
    /// </summary>
    private Dictionary<string, object> commonData = new Dictionary<string, object>();
    /// <summary>
    /// Deferred log calls are kept first in first out, so replay keeps the order in which the calls
    /// were made.
    /// </summary>
    private Queue<Action> stackedLogs = new Queue<Action>();

    protected override void Awake()
    {
        base.Awake();

        MonoSingleton<Flurry>.Instance.SetLogLevel(LogLevel.All);
        MonoSingleton<Flurry>.Instance.StartSession(FLURRY_IOS_KEY, FLURRY_ANDROID_KEY);

        Geodata geodata = new Geodata();
        // Setup continues in OnGeodataReady once this lookup answers; if the geodata comes back
        // null, the country code stays Unknown.
        geodata.GetData(OnGeodataReady);
    }

    /// <summary>
    /// Sends the event to EventLogger with stats and commonData merged into string values; only IAP
    /// events also go to Flurry.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, object> stats)
    {
        if (isReady)
        {
            // Union drops only pairs that match in both key and value, and ToString turns every
            // value into text.
            Dictionary<string, string> allData = stats.Union(commonData).ToDictionary(k => k.Key, v => v.Value.ToString());
            // Replaces the FacebookConnected value copied from commonData with the login state at
            // this moment, because commonData holds the state from setup time.
            allData["FacebookConnected"] = Facebook.Unity.FB.IsLoggedIn.ToString();

            EventLogger.instance.LogEvent(eventName, allData);

            if (eventName == EVENT_IAP)
            {
                MonoSingleton<Flurry>.Instance.LogEvent(eventName, allData);
            }
        }
        else
        {
            // Calls made before setup are held and replayed once setup ends, in the order they were
            // made.
            stackedLogs.Enqueue(() => LogEvent(eventName, stats));
        }
    }

    /// <summary>
    /// Sends to Flurry only. A null stats argument becomes an empty dictionary, so the payload can
    /// hold nothing but FacebookConnected; a queued call keeps the null and replaces it on replay.
    /// </summary>
    public void LogFlowEvent(string eventName, Dictionary<string, object> stats = null)
    {
        if (isReady)
        {
            if (stats == null)
            {
                stats = new Dictionary<string, object>();
            }
            Dictionary<string, string> allData = stats.ToDictionary(k => k.Key, v => v.Value.ToString());
            allData["FacebookConnected"] = Facebook.Unity.FB.IsLoggedIn.ToString();

            MonoSingleton<Flurry>.Instance.LogEvent(eventName, allData);
        }
        else
        {
            stackedLogs.Enqueue(() => LogFlowEvent(eventName, stats));
        }
    }

    /// <summary>
    /// Logs a Facebook app event with a value of 1 that carries the shared Facebook parameters plus
    /// the product string.
    /// </summary>
    public void LogFBEvent(string eventName, string productD)
    {
        if (isReady)
        {
            Dictionary<string, object> parameters = GetFacebookParameters();

            parameters.Add("Product", productD);
            Facebook.Unity.FB.LogAppEvent(eventName, 1, parameters);
        }
        else
        {
            stackedLogs.Enqueue(() => LogFBEvent(eventName, productD));
        }
    }

    /// <summary>
    /// Sends straight to Facebook with a value to sum of 0, without checking isReady or queuing; a
    /// null mission is sent as an empty string.
    /// </summary>
    public void LogEndOfRunEvent(int score, string mission, string character)
    {
        if (mission == null)
        {
            mission = string.Empty;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["Score"] = score;
        parameters["Mission"] = mission;
        parameters["Character"] = character;

        Facebook.Unity.FB.LogAppEvent("EndOfRun", 0, parameters);
    }

    /// <summary>
    /// Logs a Facebook purchase with the given price and currency, plus the shared parameters and
    /// the product.
    /// </summary>
    public void LogFBPurchase(float price, string currencyISO, string product)
    {
        if (isReady)
        {
            Dictionary<string, object> parameters = GetFacebookParameters();

            parameters.Add("Product", product);
            Facebook.Unity.FB.LogPurchase(price, currencyISO, parameters);
        }
        else
        {
            stackedLogs.Enqueue(() => LogFBPurchase(price, currencyISO, product));
        }
    }

    /// <summary>
    /// Not gated by isReady: sends the SessionEndedData counters straight to Facebook with a value
    /// of 1.
    /// </summary>
    public void LogSessionEndedEvent()
    {
        Dictionary<string, object> parameters = SessionEndedData();

        Facebook.Unity.FB.LogAppEvent("SessionEnded", valueToSum: 1, parameters: parameters);
    }

    public Dictionary<string, object> SessionEndedData()
    {
        StatisticsManager stats = StatisticsManager.Instance;

        return new Dictionary<string, object>() {
            {"VideosWatched", stats.VideosWatchedPerSession},
            {"SessionCount", stats.TotalSessionCount},
            {"TestInstance", stats.TestInstance},
            {"TotalInGameMinutesPlayed", stats.TotalMinutesPlayed},
            {"CountIIAP", stats.IAPCompleted},
            {"MissionsCompleted", stats.CompletedMissionCount},
            {"RunsCompleted", stats.SessionGamesCount},
            {"MaxScore", stats.SessionHighScore},
            {"CharactersPlayed", stats.SessionCharactersCount },
            {"TotalCharactersOwned", stats.TotalCharactersOwned }
        };
    }

    /// <summary>
    /// When a daily log is due, logs DailyLog with the game date as a short date string and stores
    /// that date as the last daily log. If setup is not finished, the event is queued but
    /// LastDailyLog is still updated.
    /// </summary>
    void OnApplicationQuit()
    {
        StatisticsManager stats = StatisticsManager.Instance;

        if (stats.IsDailyLog)
        {
            LogFBEvent("DailyLog", GameManager.Instance.Date.ToShortDateString());
            stats.LastDailyLog = GameManager.Instance.Date;
        }

    }

    /// <summary>
    /// Both branches build the same snapshot of player counters; pausing logs it as a session end
    /// and resuming logs it as a session start.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        StatisticsManager stats = StatisticsManager.Instance;
        if (paused)
        {
            Dictionary<string, object> paramsDict = new Dictionary<string, object>(){
                {"OwnedSkins", ShopManager.Instance.UnlockedCharacters.Count},
                {"MissionProgress", stats.TotalMissionProgress},
                {"AchievementProgress", stats.AchievementsUnlocked },
                {"VideosWatched_MultiplyPoints", stats.MultiplierVideosWatched},
                {"IAPPurchases", stats.IAPCompleted },
                {"NumberOfRuns", stats.GamesCount},
                {"SumLengthOfRun", stats.TotalGameTime.TotalSeconds},
                {"NCoins", stats.Coins },
                {"NReviveToken", stats.ReviveTokens},
                {"NHeadstarts", stats.Headstarts}
                };

            LogEvent(AnalyticsManager.EVENT_SESSION_END, paramsDict);
        }
        else
        {
            Dictionary<string, object> paramsDict = new Dictionary<string, object>(){
                {"OwnedSkins", ShopManager.Instance.UnlockedCharacters.Count},
                {"MissionProgress", stats.TotalMissionProgress},
                {"AchievementProgress", stats.AchievementsUnlocked },
                {"VideosWatched_MultiplyPoints", stats.MultiplierVideosWatched},
                {"IAPPurchases", stats.IAPCompleted },
                {"NumberOfRuns", stats.GamesCount},
                {"SumLengthOfRun", stats.TotalGameTime.TotalSeconds},
                {"NCoins", stats.Coins },
                {"NReviveToken", stats.ReviveTokens},
                {"NHeadstarts", stats.Headstarts}
                };

            LogEvent(AnalyticsManager.EVENT_SESSION_START, paramsDict);

            // Resuming also reports app activation to Facebook; if the SDK is not initialised yet,
            // it is initialised first and activation runs in the init callback.
            if (Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.ActivateApp();
            }
            else
            {
                Facebook.Unity.FB.Init(() =>
                {
                    Facebook.Unity.FB.ActivateApp();
                });
            }
        }
    }

    /// <summary>
    /// Finishes startup once geodata is known: it builds the client info, sets up the web client,
    /// starts the settings download, fills commonData, starts EventLogger and then releases the
    /// queued logs.
    /// </summary>
    void OnGeodataReady(Geodata.DataModel geodata)
    {
        string appVersion = Application.version;
        string platform = Application.platform.ToString().ToLower();
        string appId = KILO_APPID;
        string deviceModel = SystemInfo.deviceModel;
        string os = SystemInfo.operatingSystem.ToString();

        // Group 1 takes the leading letters and spaces, and group 2 takes the digits and dots
        // after the space that ends them; "iPhone OS 14.2" gives "iPhone OS" and "14.2". If the
        // text doesn't match, the name stays Unknown and the version stays 1.0.
        string osPattern = @"^([a-zA-Z\s]*)\s([0-9\.]*)";
        Match match = Regex.Match(os, osPattern);
        string osName = "Unknown";
        string osVersion = "1.0";
        if (match.Success)
        {
            osName = match.Groups[1].ToString();
            osVersion = match.Groups[2].ToString();
        }
        string sytemLanguage = Application.systemLanguage.ToString();
        string countryCode = "Unknown";
        if (geodata != null)
        {
            countryCode = geodata.country_code;
        }
        // The offset in effect now, daylight-saving shift included.
        TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

        // The offset is in fractional hours, so 5 h 30 min becomes 5.5.
        float tz_offset = (float)offset.TotalHours;

        WebClient.timeout = 10;
        // 28 * 24 * 3600 is 2,419,200 seconds, which is 28 days.
        WebClient.ClearCache((WebClient.ClearCacheFlags.Expired | WebClient.ClearCacheFlags.Old), 28 * 24 * 3600);


        SeltalioWebClient.InitWithClientInfo(appId,
            appVersion,
            platform,
            deviceModel,
            osName,
            osVersion,
            sytemLanguage,
            countryCode,
            tz_offset);

        // A stored value of 0 selects live settings and any other value selects test settings;
        // GetInt returns 0 for a key that was never set, so live is the default.
        if (PlayerPrefs.GetInt("OnlineSettingType") == 0)
        {
            OnlineSettingsManager.Instance.DownloadSettings(OnlineSettingsManager.OnlineSettingType.Live);
        }
        else
        {
            OnlineSettingsManager.Instance.DownloadSettings(OnlineSettingsManager.OnlineSettingType.Test);
        }

        OnlineSettingsManager.Instance.OnSettingsDownloaded += OnlineSettingsDownloaded;

        // These values are whatever Settings holds when the download starts;
        // OnlineSettingsDownloaded overwrites them when the download completes.
        Settings settings = OnlineSettingsManager.Settings;
        commonData.Add("FacebookConnected", Facebook.Unity.FB.IsLoggedIn);
        commonData.Add("TestInstance", settings.TestInstance);
        commonData.Add("TestVariation", settings.TestVariation);
        commonData.Add("Name", settings.Name);
        commonData.Add("ENV", ENVIRONMENT);

        EventLogger.instance.Init(new Uri(KILO_LOG_BASEURL), Application.temporaryCachePath, DeviceInfo.UUID);
        EventLogger.instance.SendOnPause(false, 3.0f, 2.0f);

        // isReady must be set before the queue is drained. Otherwise each replayed call would just
        // put itself back in the queue and the loop would never end.
        isReady = true;

        while (stackedLogs.Count > 0)
        {
            Action action = stackedLogs.Dequeue();
            action();
        }

    }

    /// <summary>
    /// Indexer assignment replaces the entries that OnGeodataReady added, so later LogEvent and
    /// Facebook payloads carry the downloaded test values.
    /// </summary>
    void OnlineSettingsDownloaded()
    {
        Settings settings = OnlineSettingsManager.Settings;

        commonData["TestInstance"] = settings.TestInstance;
        commonData["TestVariation"] = settings.TestVariation;
        commonData["Name"] = settings.Name;
    }

    /// <summary>
    /// Calls a static Java method through the Android plugin; GetFacebookParameters treats the
    /// result as seconds since the Unix epoch.
    /// </summary>
    long GetInstallDate()
    {
        return AndroidPlugin.Instance.CallStatic<long>("com.veltano.android.CustomApplication", "getInstallDate");
    }

    /// <summary>
    /// Builds the parameters shared by LogFBEvent and LogFBPurchase from the install date,
    /// StatisticsManager counters and the commonData test values. Both callers run it only after
    /// isReady is set, so commonData is already filled.
    /// </summary>
    Dictionary<string, object> GetFacebookParameters()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        int installDate = (int)GetInstallDate();
        DateTime date = epoch2date(installDate);

        parameters.Add("DateOfInstall", date);

        StatisticsManager stats = StatisticsManager.Instance;

        DateTime firstLaunch = stats.FirstLaunchTime;

        // Counts whole days from install to first launch, truncated toward zero: 2.9 days gives 2,
        // and a first launch before the install date gives a negative count.
        parameters.Add("InstallLaunchDiff", (int)(firstLaunch - date).TotalDays);
        parameters.Add("TestInstance", commonData["TestInstance"]);
        parameters.Add("TestVariation", commonData["TestVariation"]);
        parameters.Add("CountIAP", stats.IAPCompleted);
        parameters.Add("TotalSessions", stats.GamesCount);
        parameters.Add("TotaInGameMinutesPlayed", stats.TotalMinutesPlayed);
        parameters.Add("MissionsCompleted", stats.TotalMissionProgress);

        return parameters;
    }

    /// <summary>
    /// Converts seconds since the Unix epoch to a UTC DateTime; 86400 gives the epoch plus one day.
    /// </summary>
    DateTime epoch2date(int epoch)
    {
        DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return date.AddSeconds(epoch);
    }
}
