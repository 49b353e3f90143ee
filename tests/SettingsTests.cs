using System;
using System.IO;
using UnityEngine;
using Xunit;

// Job 7: the settings tab: sound and music toggles, the language label, version, links and popups
// (the language choice: LanguageTests).
public class SettingsTests
{
    const string Rows = "HomeManager/SettingList/Scroll View/Viewport/Content/";

    [Fact]
    public void TogglesStopAndStartTheMusicAndTheRowsOpenLinksAndPopups()
    {
        string sd = Path.Combine(GameFixture.StartHome(), "sdcard");
        Host.Run(HomeManager.instance.ShowSettings);
        Host.RunFrames(1);
        Transform content = SettingList.instance.sound.transform.parent;
        Action<string> tap = row => GameFixture.Tap(content.Find(row));
        foreach (string line in new[] { Rows + "Sound/Text: ON", Rows + "Music/Text: ON", Rows + "Language/Value: English", "HomeManager/SettingList/Version: V1.0" })
            Assert.Contains(line, Scenes.Screen());

        tap("Sound");
        Assert.Contains(Rows + "Sound/Text: OFF", Scenes.Screen());
        Assert.False(Configuration.instance.SoundIsOn());

        // A song on the device is the current one: music off stops it, music on plays it again.
        string song = Path.Combine(sd, "My Song.mp3");
        RemoteFilesData.instance.localSongList[song] = new Item { path = song, name = "My Song", type = "OPEN", bmp = 120 };
        Host.Run(() => { CoreData.SetCurrentSong(song); HomeManager.instance.groundMusic.PlayMusic(); });
        Assert.True(Host.RunUntil(SuperpoweredSDK.instance.IsPlaying, 100));
        tap("Music");
        Assert.False(SuperpoweredSDK.instance.IsPlaying() || Configuration.instance.MusicIsOn());
        Assert.Contains(Rows + "Music/Text: OFF", Scenes.Screen());
        tap("Music");
        Assert.True(Host.RunUntil(SuperpoweredSDK.instance.IsPlaying, 100));
        Assert.Contains(Rows + "Music/Text: ON", Scenes.Screen());

        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        tap("RateUs");
        tap("Policy");
        Console.SetOut(console);
        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=", output.ToString());
        Assert.Contains("OpenURL https://policy.example/privacy-policy/", output.ToString());
        Assert.Equal(99, PlayerPrefs.GetInt("RateLater"));

        tap("Credit");
        Host.RunFrames(1);
        Assert.NotNull(GameObject.Find("Credit(Clone)"));
        Assert.Empty(Host.Errors);
    }
}
