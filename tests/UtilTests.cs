/*
 * Exercises the static Util helpers and one notification time helper directly. Host.Reset runs
 * first where a test needs a bare scene. Number formats are checked under the invariant culture,
 * and the caller's culture is restored in finally, because separators follow CurrentCulture. The
 * song id test creates a bare RemoteCfg so that Util reads Level_Enable from its dictionary, first
 * unset and then at 0.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UTNotifications;
using Xunit;

// The Util helpers and the notification time helpers.
public class UtilTests
{
    [Fact]
    public void TextHelpers()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // A value of 9999 stays whole with grouping; larger values take K or M with up to two
            // decimals, e.g. 12340 becomes 12.34K and 123456789 becomes 123.5M.
            Assert.Equal("9,999 12.34K 150K 1.23M 123.5M", string.Join(" ", Array.ConvertAll(
                new[] { 9999, 12340, 150000, 1234567, 123456789 }, Util.KiloFormat)));
            Assert.Equal("1,234,567", Util.NumberFormat(1234567));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("my song name x", Util.FileNameToTitle("my-song_name,x.MP3"));
        Assert.Equal("A very long song title...", Util.FileNameToTitle("A very long song title indeed.mp3"));
        Assert.Equal("Ünïcode ♪", Util.Base64Decode(Util.Base64Encode("Ünïcode ♪")));
    }

    [Fact]
    public void SongIdsFollowTheLevelMode()
    {
        Host.Reset();
        new GameObject("RemoteCfg").AddComponent<RemoteCfg>();
        Assert.Equal("a.bin", Util.SongToMidi("a.mp3"));
        Assert.Equal("Total", Util.SongToBoardId("a.mp3"));
        Assert.Equal("Total", Util.BoardToSongId("a"));
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Level_Enable] = 0;
        Assert.Equal("a", Util.SongToBoardId("a.mp3"));
        Assert.Equal("a.mp3", Util.BoardToSongId("a"));
        Assert.Equal("Total", Util.BoardToSongId("Total"));
    }

    [Fact]
    public void MathTextureAndFolderHelpers()
    {
        Host.Reset();
        var seen = new bool[5];
        // With 200 draws from 0 to 4 that exclude 2, every other value is expected to appear while
        // 2 never does.
        for (int i = 0; i < 200; i++) seen[Util.RandomExclude(0, 5, 2)] = true;
        Assert.Equal(new[] { true, true, false, true, true }, seen);

        var tex = new Texture2D(8, 8);
        for (int i = 0; i < 64; i++) tex.SetPixel(i % 8, i / 8, Color.white);
        Color[] round = Util.RoundTexture(tex).GetPixels(0, 0, 8, 8);
        // Indices 0, 7, 56 and 63 are the corners of the 8×8 texture (row * 8 + column) and fall
        // outside the circle; (3, 3) falls inside.
        foreach (int i in new[] { 0, 7, 56, 63 }) Assert.Equal(Color.clear, round[i]);
        Assert.Equal(Color.white, round[3 * 8 + 3]);
        // A wide texture keeps its size, and its circle stands at its centre (5, 3).
        var wide = new Texture2D(12, 8);
        for (int i = 0; i < 96; i++) wide.SetPixel(i % 12, i / 12, Color.white);
        Texture2D oval = Util.RoundTexture(wide);
        Assert.Equal((12, 8), (oval.width, oval.height));
        round = oval.GetPixels(0, 0, 12, 8);
        // Column 5 of the bottom row, straight below the centre, is inside; column 1 of row 3,
        // level with the centre, is outside.
        Assert.Equal(Color.white, round[5]);
        Assert.Equal(Color.clear, round[3 * 12 + 1]);

        string dir = Directory.CreateTempSubdirectory().FullName;
        Assert.Equal(Path.GetDirectoryName(dir), Util.GetParentFolder(dir));
        // The root has no parent, so the result is null.
        Assert.Null(Util.GetParentFolder("/"));
        Assert.True(Util.CanReadDirectory(dir));
        Assert.False(Util.CanReadDirectory(Path.Combine(dir, "none")));
    }

    [Fact]
    public void NotificationTimes()
    {
        // whole seconds, cut toward zero
        Assert.Equal(3600, TimeUtils.ToSecondsFromNow(DateTime.Now.AddSeconds(3600.7)));
    }
}
