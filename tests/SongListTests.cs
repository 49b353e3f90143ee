/*
 * Checks how the home song list builds its rows from each song's type and unlock level. It also
 * checks which row holds the playing mark with the effect under it. Further tests cover how
 * tapping rows and the upload buttons changes diamonds, PlayerPrefs song states and the local song
 * list. Row returns the SongItem of the row kept in SongList.items under a song key. Playing turns
 * true only when GameController.c exists and the current song is that song.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The song list and its rows, and adding a local song through the upload row.
public class SongListTests
{
    const string Content = "HomeManager/Home/SongList/Scroll View/Viewport/Content/";
    static SongItem Row(string song) { return SongList.instance.items[song].GetComponent<SongItem>(); }
    static bool Playing(string song) { return GameController.c != null && CoreData.instance.GetCurrentSong().path == song; }

    [Fact]
    public void RowsFollowTypesAndLevelsAreReusedAndHighlightTheCurrentSong()
    {
        GameFixture.StartHome();
        SongList list = SongList.instance;
        foreach (string row in new[] { "OpenedItem(Clone)/Name: First Light", "LockedItem(Clone)/Name: Second Step", "VideoItem(Clone)/Name: Fourth Wind" })
            Assert.Contains(Content + row, Scenes.Screen());
        Assert.Equal(Row("song1.mp3"), list.playingItem);
        // The effect row sits 50 units below the playing row.
        Assert.Equal(Row("song1.mp3").transform.localPosition.y - 50, list.effectItem.transform.localPosition.y);

        // Level 2 opens Second Step (unlockLevel 2): its row is made anew, the others are kept.
        GameObject first = list.items["song1.mp3"], second = list.items["song2.mp3"];
        // After level 2, ReloadSongs rebuilds song2's row as an opened one, so the old object is
        // destroyed and the kept reference compares equal to null; song1's object is reused.
        Host.Run(() => { CoreData.SetGameLevel(2); CoreData.SetCurrentSong("song2.mp3"); list.ReloadSongs(); });
        Host.RunFrames(1);
        Assert.Equal("OPEN", PlayerPrefs.GetString("song2.mp3"));
        Assert.Equal("OpenedItem(Clone)", list.items["song2.mp3"].name);
        Assert.True(first == list.items["song1.mp3"] && second == null);
        Assert.Equal(Row("song2.mp3"), list.playingItem);

        // Out of level mode the up button shows near the top (ScrollChange is the scroll view's
        // change event); it scrolls the list back to the top.
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Level_Enable] = 0;
        foreach (var (y, shown) in new[] { (500, false), (100, true) })
        {
            list.container.anchoredPosition = new Vector2(0, y);
            Host.Run(list.ScrollChange);
            Assert.Equal(shown, list.upButton.activeSelf);
        }
        // The scroll back eases over time, so 0.4 s pass before the container is checked at zero.
        GameFixture.Tap(list.upButton.transform);
        Host.RunSeconds(0.4f);
        Assert.Equal(Vector2.zero, list.container.anchoredPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TappingASongPlaysItOpenAfterTheAdOrAfterPaying()
    {
        // Each song gets a fresh start, so diamonds and unlocks from one case do not carry into
        // the next; song4 is the video row and ends up OPEN as well.
        foreach (string song in new[] { "song1.mp3", "song4.mp3" })
        {
            GameFixture.StartHome();
            Host.Run(Row(song).OnClick);
            Assert.True(Host.RunUntil(() => Playing(song)));
            Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType(song, RemoteFilesData.instance.songList[song].type));
        }

        // Third Wave costs 30: with 15 the shop tells what is missing.
        GameFixture.StartHome();
        Host.Run(Row("song3.mp3").OnClick);
        Assert.Contains("TopBar/OverlayCanvas/Shop(Clone)/Window/Title: You need 15 more diamonds", Scenes.Screen());
        Host.Run(() => { CoreData.instance.SetDiamonds(40); Row("song3.mp3").OnClick(); });
        // Paying 30 from 40 leaves 10, and the song's stored state becomes OPEN.
        Assert.Equal((10, "OPEN"), (CoreData.instance.GetDiamonds(), PlayerPrefs.GetString("song3.mp3")));
        Assert.True(Host.RunUntil(() => Playing("song3.mp3")));
        Assert.Empty(Host.Errors);
    }

    // Taps the file selector's row with that text.
    static void Pick(string text)
    {
        // First matches on the row's label text and throws when no row has it.
        Button row = FileSelector.instance.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == text);
        Host.Run(row.onClick.Invoke);
        Host.RunSeconds(0.5f);
    }

    [Fact]
    public void UploadRowAddsLocalSongsFreeThenForAVideoThenForDiamonds()
    {
        string sd = Path.Combine(GameFixture.StartHome(), "sdcard");
        // Two copies of My Song.mp3 give the second and third uploads distinct files.
        foreach (string copy in new[] { "Other_Song.mp3", "Third.mp3" }) File.Copy(Path.Combine(sd, "My Song.mp3"), Path.Combine(sd, copy));
        SongList list = SongList.instance;
        // upload lists which of Button1 to Button3 are active, e.g. "1" when only the free upload
        // shows.
        Func<string> upload = () => string.Concat("123".Where(b => list.container.Find("Button" + b).gameObject.activeSelf));
        Action<int> tap = b => GameFixture.Tap(list.container.Find("Button" + b));
        Assert.Equal("1", upload());

        tap(1);
        Host.RunFrames(1);
        Assert.Contains("TopBar/OverlayCanvas/FileSelector(Clone)/Window/Path: " + sd, Scenes.Screen());
        // The selector opens in sd, so ".." goes up one folder and "sdcard/" comes back in before
        // the file is picked.
        Pick("..");
        Pick("sdcard/");
        Pick("My Song.mp3");
        Assert.Contains(Content + "LocalItem(Clone)/Name: My Song", Scenes.Screen());
        Assert.Contains("My Song", File.ReadAllText(Path.Combine(Application.persistentDataPath, "songlocal.csv")));
        // The first upload is free: diamonds stay at 15 and the video button takes its place.
        Assert.Equal((15, "2"), (CoreData.instance.GetDiamonds(), upload()));

        // The second song for a video; the third for 30 diamonds, with the shop when they ran short.
        tap(2);
        Host.RunFrames(2);
        Pick("Other_Song.mp3");
        Assert.Equal("2", upload());
        // After the video upload the list still shows Button2; with 40 diamonds, a reload shows
        // Button3 at a price of 30.
        Host.Run(() => { CoreData.instance.SetDiamonds(40); list.ReloadSongs(); });
        Assert.Equal("3", upload());
        Assert.Contains(Content + "Button3/BuyButton/Price: 30", Scenes.Screen());
        Host.Run(() => CoreData.instance.SetDiamonds(20));
        tap(3);
        // Holding 20 against a price of 30 leaves 10 missing.
        Assert.Contains("TopBar/OverlayCanvas/Shop(Clone)/Window/Title: You need 10 more diamonds", Scenes.Screen());
        Host.Run(() => CoreData.instance.SetDiamonds(40));
        tap(3);
        Host.RunFrames(1);
        Pick("Third.mp3");
        // Three local songs are now listed, and 40 - 30 leaves 10 diamonds.
        Assert.Equal((3, 10), (RemoteFilesData.instance.localSongList.Count, CoreData.instance.GetDiamonds()));
        Assert.Empty(Host.Errors);
    }
}
