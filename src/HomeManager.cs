/*
 * Controls the home screen. Start shows the home tab, starts background music, may open the daily
 * gift and rate popups, and starts a loop that plays disk animations and particles on the current
 * song's beat. The tab methods all go through ChangeContentTo, which keeps one entry of
 * contentTabs active by index, and they return early while onTransition is set. Other panels call
 * ShowHome when they close, which also refreshes the badge, level and best-score labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeManager : MonoBehaviour
{

    public GameObject homeContainer;
    public GameObject adminButton;
    public BallList ballList;
    public ThemeList themeList;
    public Text songName;
    public GroundMusic groundMusic;
    public GameObject[] bottomButtons;
    public GameObject[] contentTabs;
    int activeId;
    bool onTransition = false;
    public static HomeManager instance = null;
    public Animation[] diskAnim;
    public ParticleSystem[] effectParticles;
    private Coroutine diskCoroutine;
    public static bool isShowEster = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Configuration.instance.allowEndless = true;

        GameController.ShowFSFirst();
        ShowHome();

        groundMusic.PlayMusic();

        // The daily gift opens by itself only when the intro is off and GetActiveDay returns zero
        // or more.
        if (!Configuration.IntroIsOn() && DailyGift.GetActiveDay() >= 0)
        {
            Util.ShowPopUp("DailyGift");
        }
        RateUs.CheckAndOpenRate();

        // The coroutine starts only when there is something to animate, and any earlier run is
        // stopped so only one beat loop runs from this component.
        if (diskAnim.Length > 0 || effectParticles.Length > 0)
        {
            if (diskCoroutine != null)
            {
                StopCoroutine(diskCoroutine);
            }
            diskCoroutine = StartCoroutine(DiskPlay());
        }
    }

    /// <summary>
    /// Waits until playback is running or has reached the song's startTime, then aligns to the next
    /// beat. It fires the first pulse earlier by the remote FixLatency plus 0.25 seconds and then
    /// loops once per beat. beatTime comes from the song's bmp; for example, 120 gives 0.5 seconds.
    /// </summary>
    IEnumerator DiskPlay()
    {
        Item currentSong = CoreData.instance.GetCurrentSong();
        while (!SuperpoweredSDK.instance.IsPlaying() && SuperpoweredSDK.instance.GetPosition() < currentSong.startTime)
        {
            yield return null;
        }

        float beatTime = 60f / currentSong.bmp;

        // Waits out the rest of the current beat, the beat length less the modulo of the offset
        // since startTime by the beat length.
        yield return new WaitForSeconds(beatTime - (SuperpoweredSDK.instance.GetPosition() - currentSong.startTime) % beatTime);
        // Example with beatTime 0.5, startTime 1.0 and position 3.3: the offset of 2.3 is 0.3 into
        // a beat, so the wait above is 0.2, and with FixLatency 0.1 this wait is 0.15.
        yield return new WaitForSeconds(beatTime - RemoteCfg.GetFloat(RemoteCfg.Key.FixLatency) - 0.25f);



        while (true)
        {
            for (int i = 0; i < diskAnim.Length; i++)
            {
                diskAnim[i].Play();
            }
            for (int i = 0; i < effectParticles.Length; i++)
            {
                effectParticles[i].Play();
            }

            yield return new WaitForSeconds(beatTime);
        }
    }

    /// <summary>
    /// Counts achievements whose status is UNLOCK and hides the badge's parent object at zero. Does
    /// nothing if the badge text is not assigned.
    /// </summary>
    public void UpdateBadgeCount()
    {
        if (achievementBadgeText == null)
        {
            return;
        }
        int count = 0;
        for (int i = 0; i < CoreData.instance.achievementList.Count; i++)
        {
            if (CoreData.instance.achievementList[i].status == AchievementStatus.UNLOCK)
            {
                count += 1;
            }
        }

        if (count > 0)
        {
            achievementBadgeText.transform.parent.gameObject.SetActive(true);
            achievementBadgeText.text = count.ToString();
        }
        else
        {
            achievementBadgeText.transform.parent.gameObject.SetActive(false);
        }
    }

    public void ShowHome_Click()
    {
        if (onTransition)
            return;

        SoundManager.instance.PlayGameButton();
        ShowHome();
    }

    public void AdminButton_click()
    {
        if (DevInfo.instance == null)
        {
            GameObject go = Util.ShowPopUp("DevInfo");
            DevInfo.instance = go.GetComponent<DevInfo>();
        }
    }

    public Text achievementBadgeText;
    public Text levelText;
    public Text bestScoreText;

    /// <summary>
    /// The badge, level labels and admin button are refreshed even during a transition, and the
    /// rest is skipped then. Level and best score fill the {0} in the localized templates only when
    /// Level_Enable is on, so otherwise those labels keep their previous text.
    /// </summary>
    public void ShowHome()
    {
        UpdateBadgeCount();
        if (RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
        {
            levelText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL_X").Replace("{0}", CoreData.GetGameLevel().ToString());
            bestScoreText.text = LocalizationManager.instance.GetLocalizedValue("BEST_X").Replace("{0}", Util.KiloFormat(CoreData.GetBestScore()));
        }
        
        if (Configuration.isAdmin())
        {
            adminButton.SetActive(false);
        }
        else
        {
            adminButton.SetActive(false);
        }

        if (onTransition)
            return;

        TopBar.instance.ToggleDiamond(true);
        Item song = CoreData.instance.GetCurrentSong();
        songName.text = song.name;

        if (Tips.instance != null)
            Destroy(Tips.instance.gameObject);

        ChangeContentTo(0);
        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.HOME);

    }

    public void ShowBallList()
    {
        if (onTransition)
            return;
        SoundManager.instance.PlayGameButton();
        TopBar.instance.ToggleDiamond(true);
        ChangeContentTo(1);

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.BALL_LIST);
    }

    public void ShowThemeList()
    {
        if (onTransition)
            return;
        SoundManager.instance.PlayGameButton();
        TopBar.instance.ToggleDiamond(true);
        ChangeContentTo(1);
    }

    public void ShowAchievement()
    {
        if (onTransition)
            return;
        SoundManager.instance.PlayGameButton();
        TopBar.instance.ToggleDiamond(true);
        ChangeContentTo(2);

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.ACHIEVEMENT);

    }


    public void ShowSettings()
    {
        if (onTransition)
            return;
        SoundManager.instance.PlayGameButton();
        AnalyticHelper.button_click(FIRE_EVENT.Button_Settings);

        ChangeContentTo(3);

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.SETTINGS);
    }

    /// <summary>
    /// Creates the popup only when none exists, so a repeat tap keeps the existing style. The
    /// location is set either way, and only style 1 logs the tips button event.
    /// </summary>
    public void ShowTips(int style)
    {
        SoundManager.instance.PlayGameButton();
        if (Tips.instance == null)
        {
            GameObject go = Util.ShowPopUp("Tips");
            go.GetComponent<Tips>().SetStyle(style);
            if (style == 1)
            {
                AnalyticHelper.button_click(FIRE_EVENT.Button_Tips);
            }

        }

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.TIPS);
    }

    public void ShowDailyGift()
    {
        SoundManager.instance.PlayGameButton();
        Util.ShowPopUp("DailyGift");
        AnalyticHelper.button_click(FIRE_EVENT.Button_DailyReward);
    }

    public void Play()
    {
        Util.GoToGamePlay(CoreData.instance.GetCurrentSong().path);

        groundMusic.StopMusic();
    }

    /// <summary>
    /// activeId starts at 0, so tab 0 counts as current before the first call. Asking for the
    /// current index just shows that tab again, and index must be within contentTabs. Example: from
    /// 0, ChangeContentTo(3) hides tab 0 and shows tab 3.
    /// </summary>
    void ChangeContentTo(int index)
    {
        if (index != activeId)
        {
            onTransition = true;

            contentTabs[activeId].SetActive(false);
            activeId = index;

            onTransition = false;
            contentTabs[activeId].SetActive(true);
        }
        else
        {
            contentTabs[activeId].SetActive(true);
        }
    }

    public void Event_Click()
    {
        SoundManager.instance.PlayGameButton();

        ShowEvent();
    }

    public void ShowEvent()
    {
        Util.ShowPopUp("EasterEvent");
    }
}
