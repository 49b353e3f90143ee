using System.Reflection;
using Android;
using UnityEngine;
using Xunit;

// Job 10: each rewarded video kind ends, when the ad calls back GiveReward a frame later, in its
// reward; a skipped video; the next-ad time; the banner status; the interstitial back home.
public class AdsTests
{
    static void Reward(VIDEOREWARD type, Transform source = null)
    {
        Host.Run(() => AdsManager.instance.ShowRewardAds(type, source));
        Host.RunFrames(1);
    }

    [Fact]
    public void EachRewardKindGivesItsReward()
    {
        GameActivity.Calls.Clear();
        GameFixture.StartHome();
        Assert.Contains("showBannerControl", GameActivity.Calls);
        Reward(VIDEOREWARD.GETDIAMOND);
        Assert.Equal(35, CoreData.instance.GetDiamonds());
        float next = (float)typeof(AdsManager).GetField("nextAdsTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdsManager.instance);
        Assert.Equal(Time.time + 30, next, 3);
        Reward(VIDEOREWARD.UPLOADSONG);
        Assert.NotNull(FileSelector.instance);
        Reward(VIDEOREWARD.UNLOCKSONG, GameObject.Find("VideoItem(Clone)").transform);
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song4.mp3", "VIDEO"));
        Host.Run(() => HomeManager.instance.ShowBallList());
        Host.Run(() => BallList.instance.Click(6));
        Host.RunFrames(1);
        Assert.True(CoreData.IsOpenBall(6));
        ThemeList themes = new GameObject("ThemeList").AddComponent<ThemeList>();
        themes.selectedid = 2;
        Reward(VIDEOREWARD.UNLOCKTHEME);
        Assert.True(CoreData.IsOpenTheme(2));

        // In the game: the game-over screen's x2 diamonds and song video.
        Assert.True(Host.RunUntil(() => GameController.c != null && UIController.ui != null));
        GameCompletedUI over = UIController.ui.gameover.GetComponent<GameCompletedUI>();
        over.diamonds = 40;
        over.songID = "song3.mp3";
        int diamonds = CoreData.instance.GetDiamonds();
        Reward(VIDEOREWARD.X2DIAMOND);
        Assert.Equal(diamonds + 40, CoreData.instance.GetDiamonds());
        GameController game = GameController.c;
        Reward(VIDEOREWARD.UNLOCKSONG);
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song3.mp3", "LOCK"));

        // A skipped video while the continue offer shows: the message, then game over.
        Assert.True(Host.RunUntil(() => GameController.c != null && GameController.c != game && !SceneFader.instance.canvas.activeSelf));
        Assert.Equal("song3.mp3", CoreData.instance.GetCurrentSong().path);
        Host.RunFrames(2);
        Host.Run(() => { GameController.c.StartGame(); GameController.c.GameOver(); });
        Host.Run(() => GameObject.Find("AdsManager").SendMessage("RewardedVideoAdSkipped"));
        Host.RunFrames(2);
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.Contains("TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Rewared video was skipped!", Scenes.Screen());

        // Back home after a play, the interstitial first; the banner failed, so the list keeps the bottom.
        Host.Run(() => GameController.c.OffGame());
        Assert.True(Host.RunUntil(Scenes.HomeShown));
        Assert.Contains("showInterstitialAdControl", GameActivity.Calls);
        Assert.Equal(0, ((RectTransform)SongList.instance.transform.Find("Scroll View")).offsetMin.y);
        Assert.Empty(Host.Errors);
    }
}
