/*
 * Opens the settings tab in two ways, by the fourth bottom button and by calling ShowSettings. It
 * then taps rows and reads the results from the screen dump, Configuration, the audio player and
 * PlayerPrefs. The second test makes a device song current before toggling music. It also captures
 * console output while the link rows are tapped, so the URLs they open can be checked.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The settings tab: sound and music toggles, the language label, version, links and popups
// (the language choice: LanguageTests).
public class SettingsTests
{
    const string Rows = "HomeManager/SettingList/Scroll View/Viewport/Content/";

    /// <summary>
    /// Rows are found as siblings of the sound row, so a bare name such as "Music" or "Policy" is
    /// enough.
    /// </summary>
    static void Tap(string row) { GameFixture.Tap(SettingList.instance.sound.transform.parent.Find(row)); }

    // The settings tab shows the rows; the sound tap turns sound off.
    [Fact]
    public void SettingsShowTheRowsAndSoundTurnsOff()
    {
        GameFixture.StartHome();
        // bottomButtons[3] opens the settings tab, as the row lines checked next show.
        GameFixture.Tap(HomeManager.instance.bottomButtons[3].transform);
        Host.RunFrames(1);
        foreach (string line in new[] { Rows + "Sound/Text: ON", Rows + "Music/Text: ON", Rows + "Language/Value: English", "HomeManager/SettingList/Version: V1.0" })
            Assert.Contains(line, Scenes.Screen());
        Tap("Sound");
        Assert.Contains(Rows + "Sound/Text: OFF", Scenes.Screen());
        Assert.False(Configuration.instance.SoundIsOn());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MusicStopsAndPlaysTheSongAndTheRowsOpenLinksAndPopups()
    {
        string sd = Path.Combine(GameFixture.StartHome(), "sdcard");
        Host.Run(HomeManager.instance.ShowSettings);
        Host.RunFrames(1);

        // A song on the device is the current one: music off stops it, music on plays it again.
        string song = Path.Combine(sd, "My Song.mp3");
        RemoteFilesData.instance.localSongList[song] = new Item { path = song, name = "My Song", type = "OPEN", bmp = 120 };
        Host.Run(() => { CoreData.SetCurrentSong(song); HomeManager.instance.groundMusic.PlayMusic(); });
        // RunUntil, with its limit of 100, waits for the device song to load and start.
        Assert.True(Host.RunUntil(SuperpoweredSDK.instance.IsPlaying, 100));
        Tap("Music");
        Assert.False(SuperpoweredSDK.instance.IsPlaying() || Configuration.instance.MusicIsOn());
        Assert.Contains(Rows + "Music/Text: OFF", Scenes.Screen());
        Tap("Music");
        Assert.True(Host.RunUntil(SuperpoweredSDK.instance.IsPlaying, 100));

        // The console writer is swapped only for the two link taps, so the OpenURL lines they
        // print are captured; it is restored before the asserts read the text.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Tap("RateUs");
        Tap("Policy");
        Console.SetOut(console);
        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=", output.ToString());
        Assert.Contains("OpenURL https://policy.example/privacy-policy/", output.ToString());
        // RateLater reads 99 after the rate row has been tapped.
        Assert.Equal(99, PlayerPrefs.GetInt("RateLater"));

        Tap("Credit");
        Host.RunFrames(1);
        Assert.NotNull(GameObject.Find("Credit(Clone)"));
        Assert.Empty(Host.Errors);
    }
}
