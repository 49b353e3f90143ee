using UnityEngine;
using Xunit;

// Job 2: start-up loads the config, the song list and the localization, then goes Home; the developer
// panel's reset reloads Init and comes back Home.
public class StartupTests
{
    [Fact]
    public void StartUpGoesHomeAndResetComesBack()
    {
        GameFixture.StartHome();
        Assert.True(RemoteCfg.instance.isLoaded);
        Assert.True(Configuration.instance.gameloaded);
        Assert.Equal(4, RemoteFilesData.instance.songList.Count);
        Assert.Equal("Spanish", LocalizationManager.instance.GetLocalizedValue("SPANISH"));
        Assert.Contains("HomeManager/Home/SongName: First Light", Scenes.Screen());
        Assert.Contains("TopBar/Diamonds/Text: 15", Scenes.Screen());
        Assert.Empty(Host.Errors);

        HomeManager home = HomeManager.instance;
        Host.Run(() => CoreData.instance.SetDiamonds(99));
        Host.Run(() => home.AdminButton_click());
        Host.Run(() => DevInfo.instance.ResetGame());
        Assert.True(Host.RunUntil(() => HomeManager.instance != home && Scenes.HomeShown()));
        Assert.Equal(15, CoreData.instance.GetDiamonds());
        Assert.True(Configuration.instance.gameloaded);
        Assert.Contains("TopBar/Diamonds/Text: 15", Scenes.Screen());
        Assert.Empty(Host.Errors);
    }
}
