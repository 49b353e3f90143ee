/*
 * Drives the ball list from Home against saved ball data. Balls opened and selected through
 * CoreData show their Normal, Select or Lock children. A click selects an open ball, buys a priced
 * one when enough diamonds are held, or opens the shop when they are not. A video ball opens only
 * a frame after the click.
 */
using UnityEngine;
using Xunit;

// The ball shop shows each ball as saved; selecting, buying and the video unlock.
public class BallShopTests
{
    /// <summary>
    /// Reads activeSelf, so it reports the child's own flag even while a parent such as Lock is
    /// hidden.
    /// </summary>
    static bool On(int ball, string child) { return BallList.instance.balls[ball].transform.Find(child).gameObject.activeSelf; }

    [Fact]
    public void BallsShowAsSavedAndAreSelectedBoughtOrUnlockedByVideo()
    {
        GameFixture.StartHome();
        Host.Run(() => { CoreData.SetOpenBall(2); CoreData.SetSelectedBall(0); HomeManager.instance.ShowBallList(); });
        BallList list = BallList.instance;
        Assert.True(On(0, "Normal") && On(0, "Select") && On(2, "Normal") && !On(2, "Lock") && !On(2, "Select"));
        Assert.True(On(1, "Lock/Purchase") && !On(1, "Lock/Video") && On(6, "Lock/Video") && !On(6, "Lock/Purchase"));
        Assert.Contains("HomeManager/BallList/Balls/Ball2/Lock/Purchase/Text: 50", Scenes.Screen());

        Host.Run(() => list.Click(2));
        Assert.True(On(2, "Select") && !On(0, "Select") && CoreData.GetSelectedBall() == 2);

        // 15 diamonds: the shop opens with what is missing; nothing is bought.
        Host.Run(() => list.Click(1));
        // The price is 50, as Ball2's lock shows, and the fixture starts with 15 diamonds, so 50 −
        // 15 = 35 are missing.
        Assert.Contains("TopBar/OverlayCanvas/Shop(Clone)/Window/Title: You need 35 more diamonds", Scenes.Screen());
        Assert.False(CoreData.IsOpenBall(1));

        Host.Run(() => { CoreData.instance.SetDiamonds(60); list.Click(1); });
        // 60 − 50 = 10 left after the purchase.
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Assert.True(CoreData.IsOpenBall(1) && CoreData.GetSelectedBall() == 1 && On(1, "Select") && !On(1, "Lock"));
        Assert.Contains(",1,", PlayerPrefs.GetString("balls"));
        Assert.True(Host.RunUntil(() => GameController.c != null));

        // The video ball opens when the rewarded ad calls back.
        GameFixture.StartHome();
        Host.Run(() => { HomeManager.instance.ShowBallList(); BallList.instance.Click(7); });
        Assert.False(CoreData.IsOpenBall(7));
        // The unlock lands one frame after the click, when the ad's callback runs.
        Host.RunFrames(1);
        Assert.True(CoreData.IsOpenBall(7) && CoreData.GetSelectedBall() == 7);
        Assert.True(Host.RunUntil(() => GameController.c != null));
        Assert.Empty(Host.Errors);
    }
}
