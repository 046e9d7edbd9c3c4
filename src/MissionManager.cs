using UnityEngine;

/// <summary>
/// The player's current mission: the onboarding missions in order, then Settings.Missions in
/// order. A completed mission is claimed for its rewards (or skipped for coins), and the next one
/// comes after Settings.MissionCooldown.
/// </summary>
public class MissionManager : SingletonMonoBehaviour<MissionManager>
{
    private const string COMPLETED_KEY = "mission_completed";
    private const string BASELINE_KEY = "mission_baseline_";

    public Mission CurrentMission
    {
        get
        {
            Settings settings = OnlineSettingsManager.Settings;
            StatisticsManager stats = StatisticsManager.Instance;
            Mission mission = stats.OnboardingCount < settings.OnBoardingMissions.Length
                ? settings.OnBoardingMissions[stats.OnboardingCount]
                : settings.Missions[stats.MissionIndex % settings.Missions.Length];
            if (!PlayerPrefs.HasKey(BASELINE_KEY + 0))
            {
                StartCounting(mission);
            }
            for (int i = 0; i < mission.Objectives.Count; i++)
            {
                mission.Objectives[i].Baseline = PlayerPrefs.GetInt(BASELINE_KEY + i);
            }
            return mission;
        }
    }

    /// <summary>
    /// The current mission is done and its rewards are not claimed yet.
    /// </summary>
    public bool IsCurrentMissionCompleted
    {
        get { return PlayerPrefs.GetInt(COMPLETED_KEY) == 1; }
    }

    /// <summary>
    /// The next mission's cooldown is running.
    /// </summary>
    public bool IsWaitingForNextMission
    {
        get { return ProposalManager.Instance.NextMissionTimer.TimerInSeconds > 0f; }
    }

    /// <summary>
    /// During a run, the mission completing is reported at once.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance.CurrentGameState == GameState.Game && CompleteIfMet())
        {
            StatisticsManager.Instance.ReportMissionCompleted();
        }
    }

    /// <summary>
    /// Checks the current mission and the daily challenge after a run.
    /// </summary>
    public void Evaluate()
    {
        CompleteIfMet();
        DailyChallengeManager.Instance.Evaluate();
    }

    /// <summary>
    /// Gives the current mission's rewards and moves on to the next one.
    /// </summary>
    public void ClaimRewards()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        foreach (MissionReward reward in CurrentMission.Rewards)
        {
            if (reward.Type == MissionReward.RewardType.Coins)
            {
                stats.Coins += reward.Amount;
            }
            else
            {
                stats.TotalExperience += reward.Amount;
            }
        }
        stats.CompletedMissionCount++;
        NextMission();
    }

    /// <summary>
    /// Moves on to the next mission for SkipButtonAmount coins, when the player has them.
    /// </summary>
    public void SkipMission()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        if (stats.Coins < stats.SkipButtonAmount)
        {
            return;
        }
        stats.Coins -= stats.SkipButtonAmount;
        NextMission();
    }

    /// <summary>
    /// Marks the current mission completed when its objectives are met; true if it just was.
    /// </summary>
    private bool CompleteIfMet()
    {
        if (IsCurrentMissionCompleted || IsWaitingForNextMission || !CurrentMission.AreObjectivesMet())
        {
            return false;
        }
        PlayerPrefs.SetInt(COMPLETED_KEY, 1);
        return true;
    }

    private void NextMission()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        if (stats.OnboardingCount < OnlineSettingsManager.Settings.OnBoardingMissions.Length)
        {
            stats.OnboardingCount++;
        }
        else
        {
            stats.MissionIndex++;
        }
        PlayerPrefs.SetInt(COMPLETED_KEY, 0);
        StartCounting(CurrentMission);
        ProposalManager.Instance.NextMissionTimer.Restart(OnlineSettingsManager.Settings.MissionCooldown);
    }

    /// <summary>
    /// The mission's accumulative objectives count from now on.
    /// </summary>
    private void StartCounting(Mission mission)
    {
        for (int i = 0; i < mission.Objectives.Count; i++)
        {
            mission.Objectives[i].StartCounting();
            PlayerPrefs.SetInt(BASELINE_KEY + i, mission.Objectives[i].Baseline);
        }
    }
}
