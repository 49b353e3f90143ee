// Stand-in for the IronSource ads SDK for Unity. Not the maker's code.
// No ad server is reachable, so no ad ever loads: calls are recorded, and nothing is ever ready.
using System.Collections.Generic;

public enum IronSourceBannerPosition
{
    TOP,
    BOTTOM
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    // Every call made on the agent, e.g. "init KEY", "loadInterstitial".
    public static readonly List<string> Calls = new List<string>();

    public void init(string appKey)
    {
        Calls.Add("init " + appKey);
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Calls.Add("loadBanner " + position);
    }

    public void loadInterstitial()
    {
        Calls.Add("loadInterstitial");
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
