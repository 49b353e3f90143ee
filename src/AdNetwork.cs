using UnityEngine;

/// <summary>
/// An ad network's SDK as AdsManager uses it: banner, interstitial and rewarded video.
/// </summary>
public abstract class AdNetwork : MonoBehaviour
{
    public enum BANNER_STATUS { LOADED, FAILED }

    public abstract void loadBanner();
    public abstract bool isInterstitialVideoAvailable();
    public abstract void cacheInterstitialVideo();
    public abstract bool isAdVideoAvailable();
    public abstract void cacheAdVideo();
}
