using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home screen and its tabs, the diamonds counter, the developer panel.
public class HomeTests
{
    static bool Shows(string line) { return Scenes.Screen().Contains(line); }

    // Home shows the level and best; the bottom buttons' taps switch the tabs.
    [Fact]
    public void HomeShowsTheLevelAndTheButtonsSwitchTabs()
    {
        GameFixture.StartHome();
        HomeManager home = HomeManager.instance;
        Assert.True(Shows("HomeManager/Home/Level: Level 1") && Shows("HomeManager/Home/BestScore: Best: 0"));
        foreach (int tab in new[] { 1, 2, 3, 0 })
        {
            GameFixture.Tap(home.bottomButtons[tab].transform);
            for (int i = 0; i < 4; i++) Assert.Equal(i == tab, home.contentTabs[i].activeSelf);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BadgeCountsUnlockedAchievementsEventOpensDiskPulsesToTheBeat()
    {
        GameFixture.StartHome();
        HomeManager home = HomeManager.instance;
        Assert.False(home.achievementBadgeText.transform.parent.gameObject.activeSelf);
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

        // Home opened while the song's first beat (at 0.1 s) is still ahead: the pulse still comes
        // 0.25 s before a beat.
        RemoteFilesData.instance.songList["song1.mp3"].startTime = 0.1f;
        Host.Run(home.Play);
        Assert.True(Host.RunUntil(() => GameController.c != null && !SceneFader.instance.canvas.activeSelf));
        Host.Run(() => GameController.c.OffGame());
        Assert.True(Host.RunUntil(Scenes.HomeShown));
        effect = HomeManager.instance.effectParticles[0];
        effect.Stop();
        Assert.True(Host.RunUntil(() => effect.isPlaying, 100));
        Assert.InRange(SuperpoweredSDK.instance.GetPosition() % 0.5f, 0.33f, 0.37f);
        Assert.Empty(Host.Errors);
    }

    // Counts the shown diamonds after a change: the sign shows, the text runs through mid to end and stays.
    static void Counts(int change, string plus, int mid, int end)
    {
        Host.Run(() => TopBar.instance.UpdateDiamond(change));
        Assert.Equal(end, CoreData.instance.GetDiamonds());
        Assert.True(Shows("TopBar/Diamonds/Plus: " + plus));
        Assert.True(Host.RunUntil(() => Shows("TopBar/Diamonds/Text: " + mid), 40));
        Host.RunSeconds(1);
        Assert.True(Shows("TopBar/Diamonds/Text: " + end) && !TopBar.instance.diamondPlusText.gameObject.activeSelf);
    }

    [Fact]
    public void DiamondCounterRunsUpToTheBalance()
    {
        GameFixture.StartHome();
        Counts(20, "+20", 25, 35);
        Assert.Empty(Host.Errors);
    }

    // A spend runs down; a large gain's last step is cut so it lands on the balance.
    [Fact]
    public void DiamondCounterRunsDownAndLandsOnALargeBalance()
    {
        GameFixture.StartHome();
        Counts(-10, "-10", 10, 5);
        Counts(995, "+995", 81, 1000);

        // A spend while a gain still counts up: the label ends on the balance.
        Host.Run(() => TopBar.instance.UpdateDiamond(100));
        Host.RunSeconds(0.1f);
        Host.Run(() => TopBar.instance.UpdateDiamond(-50));
        Host.RunSeconds(2);
        Assert.True(Shows("TopBar/Diamonds/Text: 1050"));
        Assert.Empty(Host.Errors);
    }

    // The admin button opens the panel with the ids; the copy button copies one.
    [Fact]
    public void DeveloperPanelShowsAndCopiesIds()
    {
        GameFixture.StartHome();
        Host.Run(HomeManager.instance.AdminButton_click);
        Host.RunFrames(1);
        string[] ids = { "Firebase: stand-in-instance-id-token", "Ironsource: ironsource-app-key", "Appsflyer: appsflyer-dev-key" };
        foreach (string id in ids) Assert.True(Shows("TopBar/OverlayCanvas/DevInfo(Clone)/Window/" + id.Replace(": ", "/Value: ")));
        GameFixture.Tap(DevInfo.instance.transform.Find("Window/Firebase/Button"));
        Assert.Equal("stand-in-instance-id-token", GUIUtility.systemCopyBuffer);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeveloperPanelSavesTogglesListsSettingsResetsAndFlipsArt()
    {
        GameFixture.StartHome();
        HomeManager home = HomeManager.instance;
        Host.Run(home.AdminButton_click);
        Host.RunFrames(1);
        Transform w = DevInfo.instance.transform.Find("Window");
        Action<string> tap = path => GameFixture.Tap(w.Find(path));
        foreach (string toggle in new[] { "DebugMode", "Superpowered", "AutoPlay" }) tap("Menu/" + toggle);
        Assert.Equal((1, 0, 1), (PlayerPrefs.GetInt("IsDebug"), PlayerPrefs.GetInt("IsSuperpowered"), PlayerPrefs.GetInt("isAutoPlay")));
        Assert.True(w.Find("Menu/DebugMode/Disable").gameObject.activeSelf && w.Find("Menu/Superpowered/Enable").gameObject.activeSelf);
        Assert.Equal(1000, CoreData.instance.GetDiamonds());

        tap("Menu/Settings");
        Assert.Contains("Price_Ball: <color='#FF0000'>50</color>", DevInfo.instance.transform.Find("Details/Scroll View/Viewport/Content/Text").GetComponent<Text>().text);

        // The reset reloads Init, which comes back Home through the start-up with the flags reset.
        tap("Menu/Reset");
        Assert.True(Host.RunUntil(() => DevInfo.instance == null && HomeManager.instance != home && Scenes.HomeShown()));
        Assert.Equal((false, true, false), (Configuration.instance.isDebug, Configuration.instance.isSuperpowered, Configuration.instance.isAutoPlay));
        Assert.True(Configuration.instance.gameloaded);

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
