/*
 * Checks the stored progress through CoreData's static and instance calls. It reads PlayerPrefs
 * directly where the stored key is itself the rule under test. The best-score test depends on
 * order: it runs in level mode first, then sets Level_Enable to 0 in the RemoteCfg dictionary and
 * resets the keys by hand before tracing the endless totals. The unlock test uses one session for
 * balls, themes, songs, the rule level and the game mode, so later checks see earlier writes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The progress store (CoreData) keeps diamonds, unlocks, best scores, level and mode in PlayerPrefs.
public class ProgressStoreTests
{
    [Fact]
    public void DiamondsSurviveARestart()
    {
        string data = GameFixture.StartHome();
        Host.Run(() => CoreData.instance.IncreaseDiamonds(10));
        GameFixture.Restart(data);
        // StartHome leaves 15 diamonds, so 25 means the 10 added survived the restart.
        Assert.Equal(25, CoreData.instance.GetDiamonds());
    }

    [Fact]
    public void BestScoresKeepTheRunningTotal()
    {
        GameFixture.StartHome();
        // Level mode: every score goes to "Total", a lower one is ignored.
        CoreData.SetBestScore(100, "song1.mp3");
        CoreData.SetBestScore(50, "song2.mp3");
        Assert.Equal(100, PlayerPrefs.GetInt("bestscoreTotal"));
        Assert.Equal(100, CoreData.GetBestScore("song2.mp3"));
        // In level mode the per-song key stays unwritten; the 100 read for song2 comes from Total.
        Assert.Equal(0, PlayerPrefs.GetInt("bestscoresong1.mp3"));

        // Endless: a total of 0 is rebuilt from the songs' bests, then moves by the gain.
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Level_Enable] = 0;
        PlayerPrefs.SetInt("bestscoreTotal", 0);
        PlayerPrefs.SetInt("bestscoresong1.mp3", 100);
        PlayerPrefs.SetInt("bestscoresong2.mp3", 50);
        // A Total of 0 is rebuilt as 100 + 50 = 150; song1's gain of 150 - 100 = 50 then makes
        // 200.
        CoreData.SetBestScore(150, "song1.mp3");
        Assert.Equal(200, CoreData.GetBestScore());
        // A score of 120 is below song1's best of 150 and changes nothing; 80 beats song2's 50 by
        // 30, so Total becomes 200 + 30 = 230.
        CoreData.SetBestScore(120, "song1.mp3");
        CoreData.SetBestScore(80, "song2.mp3");
        Assert.Equal(230, CoreData.GetBestScore());
        Assert.Equal(150, CoreData.GetBestScore("song1.mp3"));
        RemoteFilesData.instance.localSongList["mine.mp3"] = new Item { path = "mine.mp3" };
        // A song entered in localSongList keeps its own best of 500 but leaves Total unmoved.
        CoreData.SetBestScore(500, "mine.mp3");
        Assert.Equal(230, CoreData.GetBestScore());
        Assert.Equal(500, CoreData.GetBestScore("mine.mp3"));
    }

    [Fact]
    public void UnlocksLevelsAndMode()
    {
        GameFixture.StartHome();
        Assert.True(CoreData.IsOpenBall(0) && CoreData.IsOpenTheme(0));
        Host.Run(() => { CoreData.SetOpenBall(3); CoreData.SetOpenBall(5, false); CoreData.SetOpenBall(3); });
        // Each opened ball id is stored between commas; opening 3 a second time adds nothing and
        // leaves 5 as the selected ball.
        Assert.Equal(",3,,5,", PlayerPrefs.GetString("balls"));
        Assert.Equal(5, CoreData.GetSelectedBall());
        Assert.False(CoreData.IsOpenBall(1));
        // Themes 0, 1 and 2 are there: theme 2 makes two open (UNLOCK_THEME_2); ALL needs theme 1 too.
        string Themes() => string.Join(" ", CoreData.instance.achievementList
            .Where(a => a.type.ToString().Contains("THEME")).Select(a => a.status));
        Host.Run(() => CoreData.SetOpenTheme(2));
        Assert.True(CoreData.IsOpenTheme(2) && !CoreData.IsOpenTheme(1));
        Assert.Equal("UNLOCK LOCK", Themes());
        Host.Run(() => CoreData.SetOpenTheme(1));
        Assert.Equal("UNLOCK UNLOCK", Themes());

        Assert.Equal(1, CoreData.SongUnlockCount());
        Host.Run(() => { CoreData.SetOpenSong("song2.mp3"); CoreData.SetOpenSong("song2.mp3"); });
        Assert.Equal(2, CoreData.SongUnlockCount());
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song2.mp3", "LOCK"));
        // An empty stored value reads as the given default type, LOCK here.
        PlayerPrefs.SetString("song3.mp3", "");
        Assert.Equal(SONGTYPE.LOCK, CoreData.GetSongType("song3.mp3", "LOCK"));

        // Five rules: levels up to 4 use rule 0, level 6 rule 2.
        CoreData.SetGameLevel(4);
        Assert.Equal(0, CoreData.GetGameRuleLevel());
        CoreData.SetGameLevel(6);
        Assert.Equal(2, CoreData.GetGameRuleLevel());

        Assert.True(CoreData.IsLevelMode());
        CoreData.SwitchGameMode();
        Assert.False(CoreData.IsLevelMode());
        // Enable_Endless at 0 forces level mode whatever mode is stored; once it is back at 1, the
        // stored mode is endless again, so one more switch returns to level mode.
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Enable_Endless] = 0;
        Assert.True(CoreData.IsLevelMode());
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Enable_Endless] = 1;
        CoreData.SwitchGameMode();
        Assert.True(CoreData.IsLevelMode());
        Assert.Empty(Host.Errors);
    }
}
