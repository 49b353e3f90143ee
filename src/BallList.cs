/*
 * Runs the ball-selection panel, where a child's index under ballContainer is the ball id passed
 * to CoreData. OnEnable draws each ball from saved state, and Click sends a tap to selection,
 * gameplay or unlocking. Click sets selectedid to a tapped locked ball before PayDiamonds or
 * PlayVideo, and UnlockBall opens whichever ball selectedid names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BallList : MonoBehaviour
{

    public static BallList instance;

    public GameObject[] balls;
    public GameObject ballContainer;
    public Text priceText;
    private int selectedid;

    /// <summary>
    /// Ball ids locked behind a rewarded video rather than a price; OnEnable uses this list to
    /// choose between the Lock/Video and Lock/Purchase children.
    /// </summary>
    public static List<int> videoItems = new List<int> { 6, 7 };

    void Awake()
    {
        instance = this;

        balls = new GameObject[ballContainer.transform.childCount];

        for (int i = 0; i < ballContainer.transform.childCount; i++)
        {
            balls[i] = ballContainer.transform.GetChild(i).gameObject;
        }
    }

    void Update()
    {
        SetChineseTexts();
      
    }

    /// <summary>
    /// Called every frame from Update. Only active Text components are returned, and a replaced
    /// string no longer contains BALLS, so each label is rewritten once it is active and left alone
    /// after that.
    /// </summary>
    private void SetChineseTexts()
    {
        var texts = GetComponentsInChildren<Text>();
        for(int i = 0; i < texts.Length; i++)
        {
            if (texts[i].text.Contains("BALLS"))
            {
                texts[i].text = "弹球";
            }
        }
   
    }

    /// <summary>
    /// Runs on each show, so saved state changed while the panel was hidden appears next time.
    /// Select is turned on only for the saved ball, and a locked ball's Purchase label shows the
    /// remote price.
    /// </summary>
    void OnEnable()
    {
        selectedid = CoreData.GetSelectedBall();

        for (int i = 0; i < balls.Length; i++)
        {
            if (CoreData.IsOpenBall(i))
            {
                balls[i].transform.Find("Normal").gameObject.SetActive(true);
                balls[i].transform.Find("Lock").gameObject.SetActive(false);

                if (selectedid == i)
                {
                    balls[i].transform.Find("Select").gameObject.SetActive(true);
                }
            }
            else
            {
                balls[i].transform.Find("Lock").gameObject.SetActive(true);
                balls[i].transform.Find("Normal").gameObject.SetActive(false);

                if (videoItems.Contains(i))
                {
                    balls[i].transform.Find("Lock/Video").gameObject.SetActive(true);
                    balls[i].transform.Find("Lock/Purchase").gameObject.SetActive(false);
                }
                else
                {
                    balls[i].transform.Find("Lock/Purchase").gameObject.SetActive(true);
                    balls[i].transform.Find("Lock/Video").gameObject.SetActive(false);

                    balls[i].transform.Find("Lock/Purchase/Text").GetComponent<Text>().text = RemoteCfg.GetInt(RemoteCfg.Key.Price_Ball).ToString();
                }
            }

        }
    }

    public void Close()
    {
        SoundManager.instance.PlayGameButton();

        gameObject.SetActive(false);
        HomeManager.instance.ShowHome();
    }

    public void Click(int id)
    {
        SoundManager.instance.PlaySelect();
        // A locked ball that was not unlocked may still be selectedid; the saved ball is the selected one.
        selectedid = CoreData.GetSelectedBall();

        // Clears the previous selection marker when an open ball is tapped; a locked one clears it
        // in UnlockBall. The id passed in must be a valid index into balls.
        if (CoreData.IsOpenBall(id))
        {
            balls[selectedid].transform.Find("Select").gameObject.SetActive(false);
        }

        if (!CoreData.IsOpenBall(id))
        {
            selectedid = id;
            // Reads the Lock child that OnEnable activated, so a ball in videoItems goes to the ad
            // and any other locked ball goes to the diamond price.
            if (balls[id].transform.Find("Lock/Video").gameObject.activeSelf)
            {
                PlayVideo();
            }
            else
            {
                PayDiamonds();
            }

        }
        else
        {
            // Example with saved ball 2: tapping open ball 4 hides the marker on 2, shows it on 4
            // and saves 4, while tapping 2 starts gameplay instead.
            if (selectedid != id)
            {
                balls[id].transform.Find("Select").gameObject.SetActive(true);
                CoreData.SetSelectedBall(id);
            }
            else
            {
                Util.GoToGamePlay();
            }
            selectedid = id;
        }
    }

    /// <summary>
    /// selectedid must already hold the locked ball set by Click. The saved ball's marker is hidden
    /// first, then the ball is revealed and marked open in CoreData, and gameplay starts.
    /// </summary>
    public void UnlockBall()
    {
        balls[CoreData.GetSelectedBall()].transform.Find("Select").gameObject.SetActive(false);
        balls[selectedid].transform.Find("Lock").gameObject.SetActive(false);
        balls[selectedid].transform.Find("Select").gameObject.SetActive(true);
        balls[selectedid].transform.Find("Normal").gameObject.SetActive(true);
        CoreData.SetOpenBall(selectedid, true);

        Util.GoToGamePlay();
    }

    public void PayDiamonds()
    {
        // Example: a price of 300 with 120 diamonds fails and ShowNeedMore gets the 180 shortfall;
        // with 300 or more, UpdateDiamond gets -300 before the unlock.
        if (CoreData.instance.GetDiamonds() >= RemoteCfg.GetInt(RemoteCfg.Key.Price_Ball))
        {
            TopBar.instance.UpdateDiamond(-RemoteCfg.GetInt(RemoteCfg.Key.Price_Ball));
            UnlockBall();
        }
        else
        {
            Util.ShowNeedMore(RemoteCfg.GetInt(RemoteCfg.Key.Price_Ball) - CoreData.instance.GetDiamonds());
        }
    }

    public void NotEnoughDiamonds()
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");

        activity.Call("Debug");
        activity.Dispose();
        cls.Dispose();
    }

    public void PlayVideo()
    {
        SoundManager.instance.PlayGameButton();
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKBALL, null);
    }
}
