using UnityEngine;

/// <summary>
/// A headstart: the character flies at Settings.HeadstartSpeed, untouchable, for the first
/// Settings.HeadstartDuration units of the run.
/// </summary>
public class HeadstartManager : SingletonMonoBehaviour<HeadstartManager>
{
    private bool started;

    public bool IsActive
    {
        get { return started && LevelManager.Instance.Character.Distance < OnlineSettingsManager.Settings.HeadstartDuration; }
    }

    /// <summary>
    /// Spends one headstart for the next run.
    /// </summary>
    public void Init()
    {
        StatisticsManager.Instance.Headstarts--;
        started = true;
    }

    void Update()
    {
        if (started && GameManager.Instance.CurrentGameState == GameState.Game && !IsActive)
        {
            started = false;
        }
    }
}
