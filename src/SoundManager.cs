using UnityEngine;

/// <summary>
/// Plays sounds through the device's sound player (the Java SoundManager) by name.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    protected override void Awake()
    {
        base.Awake();
        AndroidPlugin.Instance.Call(AndroidPluginNames.SOUND_MANAGER, AndroidPluginNames.SOUND_MANAGER_INIT_OPTIONS);
    }

    /// <summary>
    /// Plays the sound with the given name, looping it when asked, unless sounds are switched off.
    /// </summary>
    public void Play(string name, bool loop = false)
    {
        if (!AudioManager.Instance.IsSoundsEnabled)
        {
            return;
        }
        AndroidPlugin.Instance.Call(AndroidPluginNames.SOUND_MANAGER, AndroidPluginNames.SOUND_MANAGER_PROCESS_COMMANDS, name, loop);
    }
}
