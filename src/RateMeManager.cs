using UnityEngine;

/// <summary>
/// Sends the player to the game's store page to rate it.
/// </summary>
public class RateMeManager : SingletonMonoBehaviour<RateMeManager>
{
    [SerializeField] private string storeUrl = "https://play.google.com/store/apps/details?id=com.gamestudio.example";

    public void RateAppAction()
    {
        Application.OpenURL(storeUrl);
    }
}
