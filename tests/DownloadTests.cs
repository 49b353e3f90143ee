using System.IO;
using UnityEngine;
using Xunit;

// Going to play a song downloads it with progress when it is not on the device, loads its
// music and notes and opens the theme scene; errors end in the code's message back Home.
public class DownloadTests
{
    static bool InGame(string song)
    {
        return GameController.c != null && !SceneFader.instance.canvas.activeSelf && CoreData.instance.GetCurrentSong().path == song;
    }

    [Fact]
    public void PlayDownloadsThenLoadsAtOnce()
    {
        string data = GameFixture.StartHome();
        Host.Run(() => Util.GoToGamePlay("song3.mp3"));
        Host.Frame();
        Assert.Contains("TopBar/OverlayCanvas/Tips(Clone)", string.Join("\n", Scenes.Screen()));
        Assert.True(SceneFader.instance.loadingBar.activeSelf);
        Assert.True(Host.RunUntil(() => InGame("song3.mp3")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(data, "song3.mp3")), File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "content", "song3.mp3")));
        Assert.Equal(1, CoreData.GetSongVersion("song3.mp3"));
        Assert.Equal(File.ReadAllBytes(Path.Combine(data, "song3.bin")), RemoteFilesData.instance.noteData);
        Assert.True(SuperpoweredSDK.instance.musicLength > 0);

        // Again, from the game: no download, no loading bar.
        GameController old = GameController.c;
        SceneFader fader = SceneFader.instance;
        bool bar = false;
        Host.Run(() => Util.GoToGamePlay("song3.mp3"));
        Assert.True(Host.RunUntil(() => {
            bar |= fader.loadingBar.activeSelf;
            return GameController.c != old && InGame("song3.mp3");
        }, 100));
        Assert.False(bar);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissingSongOrBadMusicEndsInMessageAtHome()
    {
        string data = GameFixture.StartHome();
        string message = "TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Download failed. Please check your connection.";
        Host.Run(() => Util.GoToGamePlay("nosuch.mp3"));
        Host.RunSeconds(1);
        Assert.Contains(message, Scenes.Screen());
        Assert.False(SceneFader.instance.canvas.activeSelf);
        Host.Run(() => MessagePopup.instance.Close());
        Host.RunSeconds(1);

        // A failed update of a song on the device plays the older copy.
        foreach (string file in new[] { "song1.mp3", "song1.bin" })
            File.Copy(Path.Combine(System.AppContext.BaseDirectory, "content", file), Path.Combine(data, file), true);
        CoreData.SetSongVersion("song1.mp3", 0);
        RemoteFilesData.instance.baseUrl = "file:///nowhere/";
        Host.Run(() => HomeManager.instance.Play());
        Assert.True(Host.RunUntil(() => InGame("song1.mp3")));
        Host.Run(() => GameController.c.OffGame());
        Assert.True(Host.RunUntil(Scenes.HomeShown));

        // A song on the device whose music does not load: dropped after 5 s.
        File.WriteAllText(Path.Combine(data, "song1.mp3"), "not music");
        File.WriteAllText(Path.Combine(data, "song1.bin"), "0.0");
        CoreData.SetSongVersion("song1.mp3", 1);
        Host.Run(() => HomeManager.instance.Play());
        Host.RunSeconds(6);
        Assert.Contains(message, Scenes.Screen());
        Assert.False(File.Exists(Path.Combine(data, "song1.mp3")));
        Assert.NotNull(HomeManager.instance);
        // No scene load was left waiting: with the music back, the next play opens the game.
        foreach (string file in new[] { "song1.mp3", "song1.bin" })
            File.Copy(Path.Combine(System.AppContext.BaseDirectory, "content", file), Path.Combine(data, file), true);
        Host.Run(() => HomeManager.instance.Play());
        Assert.True(Host.RunUntil(() => InGame("song1.mp3")));

        // The overlay, with and without its text.
        Host.Run(() => SceneFader.instance.ShowOverlay(true));
        Assert.Contains("SceneFader/Canvas/Overlay/Text: PLEASE WAIT...", Scenes.Screen());
        Host.Run(() => SceneFader.instance.ShowOverlay(false, false));
        Assert.DoesNotContain(Scenes.Screen(), l => l.StartsWith("SceneFader/Canvas/Overlay/Text"));
        Host.Run(() => SceneFader.instance.HideOverlay());
        Assert.False(SceneFader.instance.canvas.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
