using System.IO;
using UnityEngine;
using Xunit;

// The music, both ways the flag chooses (the Superpowered device and an AudioSource), and the
// home music (GroundMusic).
public class MusicTests
{
    [Fact]
    public void MusicPlaysBothWays()
    {
        GameFixture.StartHome();
        SuperpoweredSDK sdk = SuperpoweredSDK.instance;
        string song = Path.Combine(System.AppContext.BaseDirectory, "content", "song1.mp3");
        foreach (bool superpowered in new[] { true, false })
        {
            Configuration.instance.isSuperpowered = superpowered;
            Host.Run(() => sdk.LoadMusic(song));
            Assert.True(Host.RunUntil(sdk.IsReady, 5));
            Host.Run(() => sdk.SmoothPlay(0.1f, 0.8f));
            Host.RunFrames(2);
            // the flag's way plays, the other stays silent
            Assert.True(sdk.IsPlaying());
            Assert.Equal(superpowered, Android.MusicPlay.onSuperpoweredIsPlaying());
            Assert.Equal(!superpowered, sdk.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(0.48f, sdk.GetVolume(), 3);
            Host.RunFrames(4);
            Assert.Equal(0.8f, sdk.GetVolume(), 3);
            Host.Run(() => sdk.SmoothPause(0.1f, false));
            Host.RunFrames(6);
            Assert.False(sdk.IsPlaying());
            Assert.Equal(0f, sdk.GetVolume());
            // The default pause goes back to the start and stays paused.
            Host.Run(() => sdk.SmoothPause(0f));
            Host.RunFrames(2);
            Assert.False(sdk.IsPlaying());
            Assert.Equal(0f, sdk.GetPosition());
            // Loaded to play at once, it plays and is not finished.
            Host.Run(() => sdk.LoadMusic(song, true));
            Assert.True(Host.RunUntil(sdk.IsPlaying, 5));
            Assert.False(sdk.IsFinished());
            Host.Run(sdk.PauseMusic);
        }

        // BPM text "bpm|first beat ms"; none or bad gives 120 from 0.
        Assert.Equal(new[] { 128f, (0.5f + 0.835f * 60 / 128) % (60f / 128) }, sdk.ParseBPM("128|500"));
        Assert.Equal(new[] { 120f, 0f }, sdk.GetBPM(song));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HomeMusicPlaysTheDownloadedSongAndAppPausePausesIt()
    {
        GameFixture.StartHome();
        SuperpoweredSDK sdk = SuperpoweredSDK.instance;
        Host.Run(() => HomeManager.instance.Play());
        Assert.True(Host.RunUntil(() => GameController.c != null && !SceneFader.instance.canvas.activeSelf));
        Host.Run(() => GameController.c.OffGame());
        Assert.True(Host.RunUntil(Scenes.HomeShown));
        Host.RunSeconds(1);
        Assert.True(sdk.IsPlaying());
        Assert.Equal(1f, sdk.GetVolume());
        Host.RunSeconds(1);
        Assert.True(sdk.IsPlaying());

        Host.Pause(true);
        Assert.False(sdk.IsPlaying());
        Host.Pause(false);
        Assert.True(sdk.IsPlaying());

        Host.Run(() => HomeManager.instance.Play());
        Assert.False(sdk.IsPlaying());
        Assert.Empty(Host.Errors);
    }
}
