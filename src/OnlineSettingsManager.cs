using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads the game's settings from the settings server and keeps the last download. Until a
/// download succeeds, the default Settings are used.
/// </summary>
public class OnlineSettingsManager : SingletonMonoBehaviour<OnlineSettingsManager>
{
    public enum OnlineSettingType
    {
        Live,
        Test
    }

    [SerializeField] private string baseUrl;

    private static Settings settings;

    /// <summary>
    /// Raised when a download succeeds and Settings holds the new values.
    /// </summary>
    public event Action OnSettingsDownloaded;

    /// <summary>
    /// The downloaded settings, or the defaults when none were downloaded.
    /// </summary>
    public static Settings Settings
    {
        get
        {
            if (settings == null)
            {
                settings = new Settings();
            }
            return settings;
        }
    }

    /// <summary>
    /// Starts the download of the given settings; on an error the current settings are kept.
    /// </summary>
    public void DownloadSettings(OnlineSettingType type)
    {
        StartCoroutine(Download(baseUrl + "/" + type.ToString().ToLower() + ".json"));
    }

    private IEnumerator Download(string url)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // Replace, so that lists the constructor fills are not appended to.
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
                settings = JsonConvert.DeserializeObject<Settings>(www.downloadHandler.text, jsonSettings);
                if (OnSettingsDownloaded != null)
                {
                    OnSettingsDownloaded();
                }
            }
        }
    }
}
