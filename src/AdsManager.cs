/*
 * Persistent singleton that connects the game to ad and purchase code in the Android activity,
 * mostly by fetching the current activity through UnityPlayer and calling a named Java method on
 * it. ShowRewardAds stores a reward request's type and source transform. When GiveReward is
 * called, that request is copied into the active fields, and CheckCompleteAdRewarded grants the
 * reward by type. PurchaseSuccess turns string ids into the diamond grants in CompletedPurchase.
 * SetNextAdsTime moves ad pacing forward using delays from remote config.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    /// <summary>
    /// Type of the reward being granted, copied from mRewardType by GiveReward and read by
    /// CheckCompleteAdRewarded and WatingRewardedVideo; source below pairs with it the same way.
    /// </summary>
    VIDEOREWARD rewardType;

    VIDEOREWARD interstitialType = VIDEOREWARD.SKIPABLE_ENDGAME;

    Transform source;

    public AdNetwork adn;

    /// <summary>
    /// ShowRewardAds captures the pending request here, and it stays apart from rewardType and
    /// source until GiveReward commits it.
    /// </summary>
    Transform mSource;
    VIDEOREWARD mRewardType;

    public AdNetwork secondaryAdn;

    public System.Collections.Generic.List<string> secondaryCountries;

    [HideInInspector]
    public bool isInterstitialAdShow;

    /// <summary>
    /// Counts completion signals, and CheckCompleteAdRewarded grants only once it reaches 2;
    /// starting from 0, one call only reaches 1 and returns.
    /// </summary>
    int rewardCompleteStep;

    [HideInInspector]
    public bool allowBanner = true;

    /// <summary>
    /// Set while an interstitial cache request is outstanding so PrepareVideo does not issue a
    /// second one; cleared once a video is reported available.
    /// </summary>
    [HideInInspector] public bool isCaching;

    float nextAdsTime;

    int nextGameCount = 1;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }
        // Runs on both branches, so a duplicate also calls the activity before Unity removes it at
        // the end of the frame.
        ShowBannerControl();
    }

    /// <summary>
    /// 购买回调
    /// </summary>
    /// <param name="id"></param>
    public void PurchaseSuccess(string id)
    {
        Debug.Log("callback id :" + id);
        // Only ids 1, 2, 3 and 5 are forwarded; any other string is logged and gets no reward and
        // no message.
        if (id == "1")
        {
            CompletedPurchase(1);
        }
        if (id == "2")
        {
            CompletedPurchase(2);
        }
        if (id == "3")
        {
            CompletedPurchase(3);
        }
        if (id == "5")
        {
            CompletedPurchase(5);
        }
    }

    public void CompletedPurchase(int id)
    {
        // Diamonds per id: 1 gives 200, 2 gives 1000, 3 gives 2000, 5 gives 4000, all recorded as
        // in-app purchase income.
        if (id == 5)
        {
            TopBar.instance.UpdateDiamond(4000, Income_Type.IAP);
        }
        if (id == 1)
        {
            TopBar.instance.UpdateDiamond(200, Income_Type.IAP);
        }
        if (id == 2)
        {
            TopBar.instance.UpdateDiamond(1000, Income_Type.IAP);
        }
        if (id == 3)
        {
            TopBar.instance.UpdateDiamond(2000, Income_Type.IAP);
        }
        // Shown after the checks whatever the id.
        Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("PURCHASE_SUCCESS"), 0);
    }
	
	public void ShowBannerControl()
    {
        // Each bridge method here fetches the current activity from UnityPlayer and calls a Java
        // method on it by name; such calls only work on an Android device.
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showBannerControl");
    }
	public bool GetHideFreeBtnControl()
    {
        bool hide=false;
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");
        // The Java side decides whether the free button is hidden; the answer is logged and
        // returned unchanged.
        hide = jo.Call<bool>("isHideBtn");

        Debug.Log("是否要隐藏免费按钮："+hide);
        return hide;
    }

    public  void ShowRewardedAdControl()
    {
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");
     
            jo.Call("showRewardedAdControl");
    }
    public  void ShowRewardedAdControl2()
    {
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showRewardedAdControl2");
    }

    public void Init()
    {
    
    }

    public void ChangeSecondaryAdn()
    {
      
    }

    System.Collections.IEnumerator PrepareShowBanner()
    {
        yield return new WaitForSeconds(1);
        adn.loadBanner();
    }
    public static  void DeBugLog(string msg)
    {
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("debugLog",msg);
    }

    public void ShowRewardAds(VIDEOREWARD type, Transform src = null, bool wait = true)
    {
        // Stored before the Java call so GiveReward knows which reward to grant and for which
        // source.
        mSource = src;
        mRewardType = type;

        // CONTINUE uses the second Java entry point, every other type the first.
        if (type == VIDEOREWARD.CONTINUE)
        {
            Debug.Log("2222222222");
            ShowRewardedAdControl2();
        }
        else
        {
            Debug.Log("1111111");
            ShowRewardedAdControl();
        }
       
    }

    //播放广告入口
    public static  void ShowInterstitialAdControl()
    {
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showInterstitialAdControl");
    }

    public void GiveReward(string type)
    {
        Debug.Log("android type:"+ type);
        // The argument is only logged; the reward is the one stored by the last ShowRewardAds.
        // Setting the step to 1 first makes the following call reach 2 and grant at once.
        rewardCompleteStep = 0;
        rewardType = mRewardType;
        source = mSource;
        rewardCompleteStep = 1;
        CheckCompleteAdRewarded();
    }

    public static  bool isRewardAdReady()//播放视频前判断视频是否ok
    {
        AndroidJavaClass jo1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jo1.GetStatic<AndroidJavaObject>("currentActivity");

        return jo.Call<bool>("isRewardAdReady");
        
    }
    System.Collections.IEnumerator WatingRewardedVideo()
    {
        // After three seconds, hides the fader overlay and retries the stored request with the
        // same type and source.
        yield return new WaitForSeconds(3f);
        SceneFader.instance.HideOverlay();
        ShowRewardAds(rewardType, source, false);
    }

    public void InterstitialAdReadyEvent()
    {
      
    }

    public void RequestInterstitialVideo()
    {
        
    }

    public bool IsInterstitialAvailable()
    {
        return false;
    }

    System.Collections.IEnumerator PrepareVideo(float delay = 0, bool isFirstLoad = false)
    {
        // Disabling ads skips only the interstitial caching; the first-load rewarded check below
        // still runs.
        if (!Configuration.instance.isNoAds)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            // Example: with no interstitial available and isCaching false, this sets isCaching,
            // fires the request event and starts caching; a second call before a video is ready
            // sees isCaching true and does nothing.
            if (!adn.isInterstitialVideoAvailable())
            {
                if (!isCaching)
                {
                    isCaching = true;
                    AnalyticHelper.FireString(FIRE_EVENT.fullads_game_request.ToString());
                    adn.cacheInterstitialVideo();
                }
            }
            else
            {
                isCaching = false;
            }
        }

        if (isFirstLoad && !adn.isAdVideoAvailable())
        {
            adn.cacheAdVideo();
        }
    }

    public void LoadBanner()
    {
      
    }

    public void ShowBanner()
    {
       
    }

    public void HideBanner()
    {
        
    }

    public AdNetwork.BANNER_STATUS GetBannerStatus()
    {
        return AdNetwork.BANNER_STATUS.FAILED;
    }

    public void ShowInterstitialVideo(VIDEOREWARD type)
    {
        
    }

    public void InterstitialAdClickedEvent()
    {
       
    }

    public void RewardedVideoClickedEvent()
    {
       
    }

    public void InterstitialAdLoadFailedEvent(string error)
    {
        
    }

    public void CleanOverlay()
    {
       
    }

    public void ToggleGameActivities(bool isPause = true)
    {
        
    }

    public void InterstitialAdClosedEvent()
    {
       
    }

    public void CheckCompleteAdRewarded()
    {
        rewardCompleteStep++;

        if (rewardCompleteStep < 2) return;

        // Option 2 applies the delay between a rewarded video and the next interstitial.
        SetNextAdsTime(2);

        AnalyticHelper.videoads(Click_Show.finish, rewardType);
        switch (rewardType)
        {
            case VIDEOREWARD.UNLOCKBALL:
                // The unlock cases prefer the FreeVideo screen when it exists, then whichever list
                // is loaded; if neither exists nothing is granted.
                if (FreeVideo.instance != null)
                {
                    FreeVideo.instance.CompletedVideoAds();
                }
                else if (BallList.instance != null)
                {
                    BallList.instance.UnlockBall();
                }
                break;
            case VIDEOREWARD.UNLOCKTHEME:
                if (FreeVideo.instance != null)
                {
                    FreeVideo.instance.CompletedVideoAds();
                }
                else if (ThemeList.instance != null)
                {
                    ThemeList.instance.UnlockTheme();
                }

                break;
            case VIDEOREWARD.UNLOCKSONG:
                if (FreeVideo.instance != null)
                {
                    FreeVideo.instance.CompletedVideoAds();
                }
                else if (source != null)
                {
                    SongList.instance.OpenSong(source);
                }
                else if (UIController.ui != null)
                {
                    UIController.ui.gameover.GetComponent<GameCompletedUI>().UnlockedVideo();
                }

                break;
            case VIDEOREWARD.CONTINUE:
                // Applies only while a GameController exists: the game resumes as paid by rewarded
                // video and the continue panel is hidden.
                if (GameController.c != null)
                {
                    GameController.c.GameContinue(SONG_PLAY_COST.RewardVideo);
                    UIController.ui.continueui.SetActive(false);
                }
                break;
            case VIDEOREWARD.GETDIAMOND:
                TopBar.instance.UpdateDiamond(RemoteCfg.GetInt(RemoteCfg.Key.Diamond_Video_1st), Income_Type.VIDEO);
                break;
            case VIDEOREWARD.UPLOADSONG:
                SongList.instance.PrepareShowFileSelector();
                break;
            case VIDEOREWARD.X2DIAMOND:
                if(UIController.ui!=null)
                {
                    UIController.ui.gameover.GetComponent<GameCompletedUI>().X2DiamondFinish();
                }
                break;

        }
    }

    public void RewardedVideoAdSkipped()
    {
        Util.ShowMessage("Rewared video was skipped!", 0);
        // A skipped video grants nothing; a new rewarded video is cached, and an open continue
        // panel is cancelled.
        adn.cacheAdVideo();
        if (UIController.ui != null && UIController.ui.continueui.activeSelf)
        {
            UIController.ui.continueui.GetComponent<ContinueUI>().Cancel();
        }
    }

    public void RewardedVideoAdRewardedEvent()
    {
        // Adds one completion signal, which grants only if an earlier signal already raised the
        // step.
        CheckCompleteAdRewarded();
    }

    public void RewardedVideoAdClosedEvent()
    {
       
    }

    public void RewardedVideoAdShowFailedEvent(string error)
    {
        
    }

    public void RewardedVideoAdEndedEvent()
    {
       
    }

    public void SetNextAdsTime(int opt)//下一次播放广告时间
    {
        // Adds a remote-config delay in seconds to the current time: 0 uses the first-interstitial
        // delay, 1 the delay between interstitials, anything else the delay after a rewarded
        // video. Example: Time.time 100 with a delay of 30 gives 130.
        nextGameCount = 1;
        if (opt == 0)
        {
            nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteCfg.Key.Ad_DelayBeforeFirstFS);
        }
        else if(opt == 1)
        {
            nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteCfg.Key.Ad_DelayBetweenFS);
        }
        else
        {
            nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteCfg.Key.Ad_DelayBetweenRVAndFS);
        }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
       
    }
}
