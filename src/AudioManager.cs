using System;
using UnityEngine;

/// <summary>
/// Sound and music switches, kept in PlayerPrefs and on by default. Sounds are played through
/// SoundManager only while they are switched on.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    private const string SOUNDS_ENABLED_KEY = "SoundsEnabled";
    private const string MUSIC_ENABLED_KEY = "MusicEnabled";

    public static event Action<bool> OnSoundChanged;
    public static event Action<bool> OnMusicChanged;

    public bool IsSoundsEnabled
    {
        get { return !PlayerPrefs.HasKey(SOUNDS_ENABLED_KEY) || PlayerPrefs.GetInt(SOUNDS_ENABLED_KEY) == 1; }
    }

    public bool IsMusicEnabled
    {
        get { return !PlayerPrefs.HasKey(MUSIC_ENABLED_KEY) || PlayerPrefs.GetInt(MUSIC_ENABLED_KEY) == 1; }
    }

    public void EnableSounds()
    {
        SetSounds(true);
    }

    public void DisableSounds()
    {
        SetSounds(false);
    }

    public void EnableMusic()
    {
        SetMusic(true);
    }

    public void DisableMusic()
    {
        SetMusic(false);
    }

    /// <summary>
    /// Plays the sound with the given name, unless sounds are switched off (SoundManager checks).
    /// </summary>
    public static void PlayAudioWithKey(string key)
    {
        SoundManager.Instance.Play(key);
    }

    private void SetSounds(bool enabled)
    {
        PlayerPrefs.SetInt(SOUNDS_ENABLED_KEY, enabled ? 1 : 0);
        if (OnSoundChanged != null)
        {
            OnSoundChanged(enabled);
        }
    }

    private void SetMusic(bool enabled)
    {
        PlayerPrefs.SetInt(MUSIC_ENABLED_KEY, enabled ? 1 : 0);
        if (OnMusicChanged != null)
        {
            OnMusicChanged(enabled);
        }
    }
}
