using System.IO;
using UnityEngine;
using Xunit;

// Start-up loads the config, the song list and the localization, then goes Home.
public class StartupTests
{
    [Fact]
    public void StartUpGoesHome()
    {
        GameFixture.StartHome();
        Assert.True(RemoteCfg.instance.isLoaded);
        Assert.True(Configuration.instance.gameloaded);
        Assert.Equal(1, PlayerPrefs.GetInt("Session_ID"));
        Assert.Equal(4, RemoteFilesData.instance.songList.Count);
        Assert.Contains("HomeManager/Home/SongName: First Light", Scenes.Screen());
        Assert.Contains("TopBar/Diamonds/Text: 15", Scenes.Screen());
        Assert.Empty(Host.Errors);
    }

    // With no song list from the server, start-up waits and does not go Home.
    [Fact]
    public void StartUpWaitsForTheSongList()
    {
        Host.Reset();
        string data = Directory.CreateTempSubdirectory().FullName;
        Scenes.Register(data, data);
        Host.Start(data, "Init");
        Host.RunSeconds(5);
        Assert.True(RemoteCfg.instance.isLoaded);
        Assert.False(Configuration.instance.gameloaded);
        Assert.True(HomeManager.instance == null);
    }
}
