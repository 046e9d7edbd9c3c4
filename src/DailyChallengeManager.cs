using System;
using UnityEngine;

/// <summary>
/// The daily challenge: one of Settings.DailyMissions a day, for Settings.DailyChallengeTimer
/// seconds, played with a character chosen at random among the bought ones. Once its reward is
/// claimed, the next mission waits for the day to end.
/// </summary>
public class DailyChallengeManager : SingletonMonoBehaviour<DailyChallengeManager>
{
    private const string INDEX_KEY = "daily_mission_index";
    private const string DAY_END_KEY = "daily_mission_end";
    private const string CLAIMED_KEY = "daily_mission_claimed";
    private const string CHARACTER_KEY = "daily_mission_character";

    public Mission SavedMission
    {
        get
        {
            bool isActive = IsChallengeActive;
            Mission mission = OnlineSettingsManager.Settings.DailyMissions[PlayerPrefs.GetInt(INDEX_KEY)];
            mission.IsActive = isActive;
            return mission;
        }
    }

    /// <summary>
    /// The day's mission can be played: its reward is not claimed yet.
    /// </summary>
    public bool IsChallengeActive
    {
        get
        {
            StartDayIfOver();
            return PlayerPrefs.GetInt(CLAIMED_KEY) == 0;
        }
    }

    public float SecondsLeftToCompleteChallenge
    {
        get { return IsChallengeActive ? SecondsLeftInDay : 0f; }
    }

    public float SecondsLeftToActivate
    {
        get { return IsChallengeActive ? 0f : SecondsLeftInDay; }
    }

    /// <summary>
    /// The character that the day's mission is to be played with.
    /// </summary>
    public int CharacterID
    {
        get
        {
            StartDayIfOver();
            return PlayerPrefs.GetInt(CHARACTER_KEY);
        }
    }

    /// <summary>
    /// The day's reward was claimed: the next mission becomes the saved one and activates when the
    /// day ends.
    /// </summary>
    public void SetCurrentMission()
    {
        StartDayIfOver();
        PlayerPrefs.SetInt(INDEX_KEY, NextIndex);
        PlayerPrefs.SetInt(CLAIMED_KEY, 1);
    }

    /// <summary>
    /// After a run: the day's mission is done when its objectives are met.
    /// </summary>
    public void Evaluate()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        if (IsChallengeActive && !stats.IsDailyCompleted && SavedMission.AreObjectivesMet())
        {
            stats.IsDailyCompleted = true;
        }
    }

    /// <summary>
    /// Whole seconds: a float would round the day's last fraction of a second up to a full day.
    /// </summary>
    private float SecondsLeftInDay
    {
        get { return Math.Max(0f, (float)Math.Floor((DayEnd - DateTime.UtcNow).TotalSeconds)); }
    }

    private DateTime DayEnd
    {
        get
        {
            long ticks;
            long.TryParse(PlayerPrefs.GetString(DAY_END_KEY), out ticks);
            return new DateTime(ticks);
        }
    }

    private int NextIndex
    {
        get { return (PlayerPrefs.GetInt(INDEX_KEY) + 1) % OnlineSettingsManager.Settings.DailyMissions.Length; }
    }

    /// <summary>
    /// When the day is over a new one starts, with the next mission unless the claim already moved
    /// on to it, and a new character.
    /// </summary>
    private void StartDayIfOver()
    {
        if (DateTime.UtcNow < DayEnd)
        {
            return;
        }
        if (PlayerPrefs.HasKey(DAY_END_KEY) && PlayerPrefs.GetInt(CLAIMED_KEY) == 0)
        {
            PlayerPrefs.SetInt(INDEX_KEY, NextIndex);
        }
        PlayerPrefs.SetInt(CLAIMED_KEY, 0);
        PlayerPrefs.SetString(DAY_END_KEY, DateTime.UtcNow.AddSeconds(OnlineSettingsManager.Settings.DailyChallengeTimer).Ticks.ToString());
        StatisticsManager.Instance.IsDailyCompleted = false;
        var bought = ShopManager.Instance.BoughtCharacters;
        PlayerPrefs.SetInt(CHARACTER_KEY, bought[UnityEngine.Random.Range(0, bought.Count)].ID);
    }
}
