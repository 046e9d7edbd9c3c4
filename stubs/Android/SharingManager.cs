// Stands in for the device's sharing (Java class com.veltano.android.SharingManager).
using System;
using System.IO;
using UnityEngine;

namespace com.veltano.android
{
    public static class SharingManager
    {
        /// <summary>
        /// Writes the message and the PNG image to a new folder under persistentDataPath/shared.
        /// </summary>
        public static void ShareImage(string message, byte[] image)
        {
            string folder = Path.Combine(Application.persistentDataPath, "shared", DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "message.txt"), message);
            File.WriteAllBytes(Path.Combine(folder, "share_image.png"), image);
            Debug.Log("Shared \"" + message + "\" to " + folder);
        }
    }
}
