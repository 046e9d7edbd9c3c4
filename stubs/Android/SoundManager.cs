// Stands in for the device's sound player (Java class com.veltano.android.SoundManager): prints what it plays.
using UnityEngine;

namespace com.veltano.android
{
    public class SoundManager
    {
        private static readonly SoundManager instance = new SoundManager();

        public static SoundManager GetInstance()
        {
            return instance;
        }

        public void InitOptions()
        {
            Debug.Log("Sound player ready");
        }

        public void ProcessCommands(string name, bool loop)
        {
            Debug.Log("Sound player plays " + name + (loop ? " (loop)" : ""));
        }
    }
}
