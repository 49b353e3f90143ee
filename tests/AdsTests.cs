using Android;
using UnityEngine;
using Xunit;

// Rewarded videos end, when the ad calls back GiveReward a frame later, in their reward; a
// skipped video; the banner status; the interstitial back home after a play.
public class AdsTests
{
    static void Reward(VIDEOREWARD type)
    {
        Host.Run(() => AdsManager.instance.ShowRewardAds(type));
        Host.RunFrames(1);
    }

    static GameController Lose()
    {
        Assert.True(Host.RunUntil(() => GameController.c != null && !SceneFader.instance.canvas.activeSelf));
        Host.RunFrames(2);
        Host.Run(() => { GameController.c.StartGame(); GameController.c.GameOver(); });
        return GameController.c;
    }

    // The game-over screen's x2 video pays the play's diamonds once the ad calls back; home, the interstitial.
    [Fact]
    public void GameOverVideoDoublesDiamondsAndHomeShowsTheInterstitial()
    {
        GameFixture.StartHome();
        GameActivity.Calls.Clear();
        Host.Run(HomeManager.instance.Play);
        Lose();
        Host.RunSeconds(4);
        GameCompletedUI over = UIController.ui.gameover.GetComponent<GameCompletedUI>();
        over.diamonds = 40;
        Reward(VIDEOREWARD.X2DIAMOND);
        Assert.Equal(55, CoreData.instance.GetDiamonds());
        GameFixture.Tap(over.transform.Find("Home"));
        Assert.True(Host.RunUntil(Scenes.HomeShown));
        Assert.Contains("showInterstitialAdControl", GameActivity.Calls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UploadAndSongVideosOpenTheirScreensSkipEndsTheContinueBannerFailed()
    {
        GameActivity.Calls.Clear();
        GameFixture.StartHome();
        Assert.Contains("showBannerControl", GameActivity.Calls);
        // The banner failed, so the song list keeps the bottom.
        Assert.Equal(0, ((RectTransform)SongList.instance.transform.Find("Scroll View")).offsetMin.y);
        Reward(VIDEOREWARD.UPLOADSONG);
        Assert.NotNull(FileSelector.instance);

        // The game-over screen's song video opens that song and plays it.
        Host.Run(HomeManager.instance.Play);
        GameController game = Lose();
        UIController.ui.gameover.GetComponent<GameCompletedUI>().songID = "song3.mp3";
        Reward(VIDEOREWARD.UNLOCKSONG);
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song3.mp3", "LOCK"));
        Assert.True(Host.RunUntil(() => GameController.c != game));
        Assert.Equal("song3.mp3", CoreData.instance.GetCurrentSong().path);

        // A skipped video while the continue offer shows: the message, then game over.
        Lose();
        Host.Run(() => GameObject.Find("AdsManager").SendMessage("RewardedVideoAdSkipped"));
        Host.RunFrames(2);
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.Contains("TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Rewared video was skipped!", Scenes.Screen());
        Assert.Empty(Host.Errors);
    }
}
