// Stands in for the Flurry analytics plugin: the session and events are printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FlurryAnalitycs
{
    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All
    }

    public class Flurry : MonoSingleton<Flurry>
    {
        [System.NonSerialized] private LogLevel logLevel;

        public void SetLogLevel(LogLevel level)
        {
            logLevel = level;
        }

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            // Prints only the Android key; the plugin starts a session with the running platform's
            // key.
            UnityEngine.Debug.Log("Flurry: session started with key " + androidApiKey + ", log level " + logLevel);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            UnityEngine.Debug.Log("Flurry event " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
