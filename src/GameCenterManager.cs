using UnityEngine;

/// <summary>
/// Signs the local user in to the games platform, then starts the cloud save.
/// </summary>
public class GameCenterManager : SingletonMonoBehaviour<GameCenterManager>
{
    private int charactersCount;

    private void Start()
    {
        Social.Active.localUser.Authenticate(OnAuthenticated);
    }

    private void OnAuthenticated(bool success)
    {
        if (success)
        {
            CloudManager.Initialize();
        }
    }

    /// <summary>
    /// There is no achievement service here: the count is kept and printed.
    /// </summary>
    public void ReportCharactersCount(int count)
    {
        charactersCount = count;
        Debug.Log("Characters count: " + count);
    }
}
