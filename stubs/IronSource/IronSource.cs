// Stand-in for the IronSource ads SDK for Unity. Not the maker's code.
// No ad server is reachable, so no ad ever loads: the calls do nothing, and nothing is ever ready.
public enum IronSourceBannerPosition
{
    BOTTOM
}

public class IronSourceBannerSize
{
    public static IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void init(string appKey)
    {
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
    }

    public void loadInterstitial()
    {
    }

    public bool isInterstitialReady()
    {
        return false;
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }
}
