using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 3, 14 and 15: the home screen and its tabs, the diamonds counter, the developer panel.
public class HomeTests
{
    static bool Shows(string line) { return Scenes.Screen().Contains(line); }

    [Fact]
    public void HomeShowsTheLevelSwitchesTabsAndPulsesToTheBeat()
    {
        GameFixture.StartHome();
        HomeManager home = HomeManager.instance;
        Assert.True(Shows("HomeManager/Home/Level: Level 1") && Shows("HomeManager/Home/BestScore: Best: 0"));
        Assert.False(home.achievementBadgeText.transform.parent.gameObject.activeSelf);

        Action[] taps = { home.ShowHome_Click, home.ShowBallList, home.ShowAchievement, home.ShowSettings, home.ShowHome_Click };
        int[] tabs = { 0, 1, 2, 3, 0 };
        for (int t = 0; t < taps.Length; t++)
        {
            Host.Run(taps[t]);
            for (int i = 0; i < 4; i++) Assert.Equal(i == tabs[t], home.contentTabs[i].activeSelf);
        }

        // Five open balls unlock an achievement: the badge counts it.
        Host.Run(() => { for (int i = 1; i < 5; i++) CoreData.SetOpenBall(i); home.ShowHome_Click(); });
        Assert.True(Shows("HomeManager/Badge/Text: 1"));

        Host.Run(home.Event_Click);
        Host.RunFrames(1);
        Assert.NotNull(GameObject.Find("EasterEvent(Clone)"));

        // The disk pulses once a beat of the current song (120 beats a minute).
        ParticleSystem effect = home.effectParticles[0];
        float[] at = new float[2];
        for (int i = 0; i < 2; i++)
        {
            effect.Stop();
            Assert.True(Host.RunUntil(() => effect.isPlaying, 100));
            at[i] = Time.time;
        }
        Assert.Equal(0.5f, at[1] - at[0], 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DiamondCounterRunsToTheBalanceAndOpensShopAndFreeGifts()
    {
        GameFixture.StartHome();
        TopBar bar = TopBar.instance;
        foreach (var (change, plus, mid, end) in new[] { (20, "+20", 25, 35), (-10, "-10", 30, 25) })
        {
            Host.Run(() => bar.UpdateDiamond(change));
            Assert.Equal(end, CoreData.instance.GetDiamonds());
            Assert.True(Shows("TopBar/Diamonds/Plus: " + plus));
            Assert.True(Host.RunUntil(() => Shows("TopBar/Diamonds/Text: " + mid), 40));
            Assert.True(Host.RunUntil(() => Shows("TopBar/Diamonds/Text: " + end), 40));
            Host.RunSeconds(1);
            Assert.True(Shows("TopBar/Diamonds/Text: " + end) && !bar.diamondPlusText.gameObject.activeSelf);
        }
        GameFixture.Tap(bar.diamondContainer.transform);
        GameFixture.Tap(bar.transform.Find("FreeVideo"));
        Assert.True(Shop.instance != null && FreeVideo.instance != null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeveloperPanelShowsAndCopiesIdsSavesTogglesListsSettingsAndResets()
    {
        GameFixture.StartHome();
        HomeManager home = HomeManager.instance;
        Host.Run(home.AdminButton_click);
        Host.RunFrames(1);
        Transform w = DevInfo.instance.transform.Find("Window");
        string[] ids = { "Firebase: stand-in-instance-id-token", "Ironsource: ironsource-app-key", "Appsflyer: appsflyer-dev-key" };
        foreach (string id in ids) Assert.True(Shows("TopBar/OverlayCanvas/DevInfo(Clone)/Window/" + id.Replace(": ", "/Value: ")));
        Action<string> tap = path => GameFixture.Tap(w.Find(path));
        tap("Firebase/Button");
        Assert.Equal("stand-in-instance-id-token", GUIUtility.systemCopyBuffer);

        foreach (string toggle in new[] { "DebugMode", "Superpowered", "AutoPlay" }) tap("Menu/" + toggle);
        Assert.Equal((1, 0, 1), (PlayerPrefs.GetInt("IsDebug"), PlayerPrefs.GetInt("IsSuperpowered"), PlayerPrefs.GetInt("isAutoPlay")));
        Assert.True(w.Find("Menu/DebugMode/Disable").gameObject.activeSelf && w.Find("Menu/Superpowered/Enable").gameObject.activeSelf);
        Assert.Equal(1000, CoreData.instance.GetDiamonds());
        Assert.True(Host.RunUntil(() => Shows("TopBar/Diamonds/Text: 1000")));

        tap("Menu/Settings");
        Assert.Contains("Price_Ball: <color='#FF0000'>50</color>", DevInfo.instance.transform.Find("Details/Scroll View/Viewport/Content/Text").GetComponent<Text>().text);

        // The reset reloads Init, which comes back Home through the start-up.
        tap("Menu/Reset");
        Assert.True(Host.RunUntil(() => DevInfo.instance == null && HomeManager.instance != home && Scenes.HomeShown()));
        Assert.Equal((15, false, true, false), (CoreData.instance.GetDiamonds(), Configuration.instance.isDebug, Configuration.instance.isSuperpowered, Configuration.instance.isAutoPlay));
        Assert.True(Configuration.instance.gameloaded);
        Assert.True(Shows("TopBar/Diamonds/Text: 15"));
        Assert.Empty(Host.Errors);

        // New art is flipped in the remote settings; Home then reloads with it.
        Host.Run(HomeManager.instance.AdminButton_click);
        Host.RunFrames(1);
        home = HomeManager.instance;
        Host.Run(DevInfo.instance.Neon_Click);
        Assert.True(RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt));
        Assert.True(Host.RunUntil(() => HomeManager.instance != home && Scenes.HomeShown()));
        Host.RunFrames(1);
        Assert.Empty(Host.Errors);
    }
}
