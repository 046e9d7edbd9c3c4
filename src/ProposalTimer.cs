using System;
using UnityEngine;

/// <summary>
/// A countdown of the result screen. It counts down with the game's frames; its end time is kept
/// in PlayerPrefs, so after a restart of the game it goes on from there. It reports each new whole
/// second left and, once, zero.
/// </summary>
public class ProposalTimer
{
    private readonly string key;
    private float secondsLeft;
    private int lastSeconds;

    public event Action<int> OnTimerChanged;

    public ProposalTimer(string key)
    {
        this.key = key;
        long ticks;
        long.TryParse(PlayerPrefs.GetString(key), out ticks);
        secondsLeft = Math.Max(0f, (float)(new DateTime(ticks, DateTimeKind.Utc) - DateTime.UtcNow).TotalSeconds);
        lastSeconds = WholeSecondsLeft();
    }

    /// <summary>
    /// Seconds left, zero once the timer is over.
    /// </summary>
    public float TimerInSeconds
    {
        get { return secondsLeft; }
    }

    public void Restart(float seconds)
    {
        secondsLeft = seconds;
        PlayerPrefs.SetString(key, DateTime.UtcNow.AddSeconds(seconds).Ticks.ToString());
        lastSeconds = -1;
    }

    internal void Tick(float deltaTime)
    {
        secondsLeft = Math.Max(0f, secondsLeft - deltaTime);
        int seconds = WholeSecondsLeft();
        if (seconds == lastSeconds)
        {
            return;
        }
        lastSeconds = seconds;
        if (OnTimerChanged != null)
        {
            OnTimerChanged(seconds);
        }
    }

    private int WholeSecondsLeft()
    {
        return (int)Math.Ceiling(secondsLeft);
    }
}
