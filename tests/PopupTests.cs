using System;
using UnityEngine;
using Xunit;

// Popups opened as the game opens them (Util.ShowPopUp) and closed with their own buttons.
public class PopupTests
{
    static GameObject View(string name) { return GameObject.Find(name + "(Clone)"); }
    static void Tap(string view, string path) { GameFixture.Tap(View(view).transform.Find(path)); Host.RunSeconds(1); }
    static void Send(string method, object arg = null) { Host.Run(() => GameObject.Find("HomeManager").SendMessage(method, arg)); }
    static bool Shown(string view, string path) { return View(view).transform.Find(path).gameObject.activeSelf; }

    [Fact]
    public void MessageFollowUpsAndTipsStyles()
    {
        GameFixture.StartHome();
        // 0 only closes; 1 at Home goes back to the home tab
        foreach (int func in new[] { 0, 1 })
        {
            Send("ShowSettings");
            Host.Run(() => Util.ShowMessage("Hello", func));
            Assert.Contains("TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Hello", Scenes.Screen());
            Tap("MessagePopup", "Window/Close");
            Assert.Null(View("MessagePopup"));
            Assert.Equal(func == 0, GameObject.Find("SettingList") != null);
        }

        Send("ShowTips", 1);
        Assert.True(Shown("Tips", "Window/Title1") && !Shown("Tips", "Window/Title2") && Shown("Tips", "Window/Close"));
        Tap("Tips", "Window/Close");
        Assert.Null(View("Tips"));
        Send("ShowTips", 2);
        Assert.True(!Shown("Tips", "Window/Title1") && Shown("Tips", "Window/Title2") && !Shown("Tips", "Window/Close"));
        Send("ShowHome_Click");
        Host.RunFrames(1);
        Assert.Null(View("Tips"));

        // A popup kept on close shows its window again when shown again.
        var kept = new GameObject("Kept");
        new GameObject("Window").transform.SetParent(kept.transform, false);
        PopupUI popup = kept.AddComponent<PopupUI>();
        Host.Run(popup.Close);
        Host.RunSeconds(1);
        Assert.False(kept.activeSelf);
        Host.Run(() => kept.SetActive(true));
        Assert.True(kept.transform.Find("Window").gameObject.activeSelf);

        // In the game: 2 shows the game over screen, 1 goes back Home.
        Send("Play");
        Assert.True(Host.RunUntil(() => UIController.ui != null && !SceneFader.instance.canvas.activeSelf));
        Host.Run(() => Util.ShowMessage("Over", 2));
        Tap("MessagePopup", "Window/Close");
        Assert.True(UIController.ui.gameover.activeSelf);
        Host.Run(() => Util.ShowMessage("Failed", 1));
        Tap("MessagePopup", "Window/Close");
        Assert.True(Host.RunUntil(Scenes.HomeShown));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DailyGiftIsTakenOnceADay()
    {
        string data = GameFixture.StartHome();
        Assert.Contains("TopBar/OverlayCanvas/DailyGift(Clone)/Window/Amount: +10", Scenes.Screen());
        // a second tap while it closes gives nothing
        GameFixture.Tap(View("DailyGift").transform.Find("Window/Take"));
        Tap("DailyGift", "Window/Take");
        Assert.Equal(25, CoreData.instance.GetDiamonds());
        Assert.Null(View("DailyGift"));
        Send("ShowDailyGift");
        Host.RunFrames(1);
        Assert.False(Shown("DailyGift", "Window/Take"));

        GameFixture.Restart(data);
        Assert.Null(View("DailyGift"));
        // the next day gives the second day's gift; a missed day starts again
        PlayerPrefs.SetString("dailygift_date", DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));
        Assert.Equal(1, DailyGift.GetActiveDay());
        PlayerPrefs.SetString("dailygift_date", DateTime.Today.AddDays(-2).ToString("yyyyMMdd"));
        Assert.Equal(0, DailyGift.GetActiveDay());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RateUsFromTheSecondSession()
    {
        // none in session 1; shown from 2; Later skips the next session; after Rate never again
        string data = GameFixture.StartHome();
        Assert.Null(View("RateUs"));
        GameFixture.Restart(data);
        Tap("RateUs", "Window/Later");
        Assert.Null(View("RateUs"));
        GameFixture.Restart(data);
        Assert.Null(View("RateUs"));
        GameFixture.Restart(data);
        Tap("RateUs", "Window/Rate");
        GameFixture.Restart(data);
        Assert.Null(View("RateUs"));
        Assert.Empty(Host.Errors);
    }
}
