using System;
using UnityEngine;

/// <summary>
/// Local notifications: the player's switch, the one-time permission request and the free chest
/// reminder. There is no device notification service here, so the reminder's time is kept in
/// PlayerPrefs and printed.
/// </summary>
public class NotifyManager : SingletonMonoBehaviour<NotifyManager>
{
    private const string ENABLED_KEY = "LocalNotificationsEnabled";
    private const string ASKED_KEY = "LocalNotificationsAsked";
    private const string FREE_CHEST_KEY = "FreeChestNotification";

    public static event Action<bool> OnLocalNotificationsEnabled;

    /// <summary>
    /// On by default; setting it raises OnLocalNotificationsEnabled.
    /// </summary>
    public bool IsLocalNotificationsEnable
    {
        get
        {
            return !PlayerPrefs.HasKey(ENABLED_KEY) || PlayerPrefs.GetInt(ENABLED_KEY) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(ENABLED_KEY, value ? 1 : 0);
            if (OnLocalNotificationsEnabled != null)
            {
                OnLocalNotificationsEnabled(value);
            }
        }
    }

    /// <summary>
    /// Asks the player for permission to show notifications, once.
    /// </summary>
    public void TryToRegisterForLocalNotifications()
    {
        if (PlayerPrefs.GetInt(ASKED_KEY) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(ASKED_KEY, 1);
        Debug.Log("Asked for permission to show local notifications");
    }

    /// <summary>
    /// Schedules a notification for when the free chest is ready, if notifications are on.
    /// </summary>
    public void RegisterFreeChestNotification()
    {
        if (!IsLocalNotificationsEnable)
        {
            return;
        }
        DateTime readyTime = DateTime.UtcNow.AddSeconds(ProposalManager.Instance.FreeChestTimer.TimerInSeconds);
        PlayerPrefs.SetString(FREE_CHEST_KEY, readyTime.Ticks.ToString());
        Debug.Log("Free chest notification scheduled for " + readyTime.ToString("u"));
    }
}
