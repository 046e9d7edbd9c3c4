// Stands in for the Seltalio backend client: events go as JSON lines to a file in the cache path; the
// client settings are kept.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Seltalio.Common.Backend
{
    public class EventLogger
    {
        private static readonly EventLogger logger = new EventLogger();
        private Uri baseUrl;
        private string cachePath;
        private string deviceId;
        private bool sendOnPause;
        private float sendInterval;
        private float retryDelay;

        public static EventLogger instance
        {
            get { return logger; }
        }

        public void Init(Uri baseUrl, string cachePath, string deviceId)
        {
            this.baseUrl = baseUrl;
            this.cachePath = cachePath;
            this.deviceId = deviceId;
        }

        /// <summary>
        /// Appends the event to cachePath/events.jsonl.
        /// </summary>
        public void LogEvent(string eventName, Dictionary<string, string> data)
        {
            Dictionary<string, object> line = new Dictionary<string, object>
            {
                { "event", eventName },
                { "device", deviceId },
                { "time", DateTime.UtcNow.ToString("o") },
                { "data", data }
            };
            Directory.CreateDirectory(cachePath);
            File.AppendAllText(Path.Combine(cachePath, "events.jsonl"), JsonConvert.SerializeObject(line) + "\n");
        }

        public void SendOnPause(bool send, float interval, float retry)
        {
            sendOnPause = send;
            sendInterval = interval;
            retryDelay = retry;
        }
    }

    public static class DeviceInfo
    {
        private const string UUID_KEY = "seltalio_device_uuid";

        /// <summary>
        /// Made once and kept in PlayerPrefs.
        /// </summary>
        public static string UUID
        {
            get
            {
                if (!PlayerPrefs.HasKey(UUID_KEY))
                {
                    PlayerPrefs.SetString(UUID_KEY, Guid.NewGuid().ToString());
                }
                return PlayerPrefs.GetString(UUID_KEY);
            }
        }
    }

    public static class SeltalioWebClient
    {
        private static Dictionary<string, object> clientInfo;

        public static void InitWithClientInfo(string appId, string appVersion, string platform, string deviceModel, string osName, string osVersion, string systemLanguage, string countryCode, float tzOffset)
        {
            clientInfo = new Dictionary<string, object>
            {
                { "appId", appId }, { "appVersion", appVersion }, { "platform", platform },
                { "deviceModel", deviceModel }, { "osName", osName }, { "osVersion", osVersion },
                { "systemLanguage", systemLanguage }, { "countryCode", countryCode }, { "tzOffset", tzOffset }
            };
        }
    }
}
