using AdColony;

/// <summary>
/// The rewarded video ads of the game, through AdColony. The reward arrives by
/// Ads.OnRewardGranted.
/// </summary>
public static class MediationWrapper
{
    public static bool IsVideoAvailable()
    {
        return Ads.IsRewardedVideoAvailable();
    }

    public static void ShowVideo()
    {
        Ads.ShowRewardedVideo();
    }
}
