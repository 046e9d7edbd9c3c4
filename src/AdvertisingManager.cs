/// <summary>
/// Ads bookkeeping: the kind of the next video, for analytics.
/// </summary>
public class AdvertisingManager : SingletonMonoBehaviour<AdvertisingManager>
{
    public string AnalyticsVideoType { get; set; }
}
