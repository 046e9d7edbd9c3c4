// Stands in for the game's Android application class (Java class com.veltano.android.CustomApplication).
using System;
using UnityEngine;

namespace com.veltano.android
{
    public static class CustomApplication
    {
        private const string INSTALL_DATE_KEY = "com.veltano.android.install_date";

        /// <summary>
        /// The first-run time in epoch seconds, stored on the first call.
        /// </summary>
        public static long getInstallDate()
        {
            if (!PlayerPrefs.HasKey(INSTALL_DATE_KEY))
            {
                PlayerPrefs.SetString(INSTALL_DATE_KEY, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            }
            return long.Parse(PlayerPrefs.GetString(INSTALL_DATE_KEY));
        }
    }
}
