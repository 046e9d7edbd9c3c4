using UnityEngine;

/// <summary>
/// Holds the level and its character; a destroyed character is made anew from its prefab.
/// </summary>
public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    [SerializeField] private Level level;
    [SerializeField] private Character characterPrefab;

    private Character character;

    public Level Level
    {
        get { return level; }
    }

    public Character Character
    {
        get
        {
            if (character == null)
            {
                character = Instantiate(characterPrefab, level.transform);
            }
            return character;
        }
    }

    /// <summary>
    /// Puts the character back at the start of the level and lays the level out anew, before a run or
    /// on the start screen.
    /// </summary>
    public void ResetLevel()
    {
        Character.ResetRun();
        level.CurrentChunkSpawner.ResetGeneration(true);
        EnvironmentSkinManager.Instance.ResetSkinChange();
    }

    /// <summary>
    /// Nothing fades the volume here, so there is no change in progress to stop.
    /// </summary>
    public void StopVolumeChange()
    {
    }

    void Update()
    {
        if (character == null)
        {
            Character.ResetRun();
        }
    }
}
