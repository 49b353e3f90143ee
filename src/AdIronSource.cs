/// <summary>
/// The IronSource ad network.
/// </summary>
public class AdIronSource : AdNetwork
{
    /// <summary>
    /// Passed to the SDK in Start; Scenes.Init assigns it right after AddComponent, which is before
    /// Start runs.
    /// </summary>
    public string androidAppKey;

    void Start()
    {
        IronSource.Agent.init(androidAppKey);
    }

    public override void loadBanner()
    {
        // Banner size and position are fixed here; AdsManager has no say in them.
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    public override bool isInterstitialVideoAvailable()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    public override void cacheInterstitialVideo()
    {
        // Asks for one interstitial; whether it is ready is then read through isInterstitialReady.
        IronSource.Agent.loadInterstitial();
    }

    public override bool isAdVideoAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    // IronSource loads the next rewarded video by itself.
    public override void cacheAdVideo()
    {
    }
}
