using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Continue after losing (ContinueUI), and the game HUD (GameController, LevelUI, TopBar).
public class GameTests
{
    // Plays the current song (again), or taps a button of the game scene, and waits for the play prepared.
    static GameController Play(string button = null)
    {
        GameController old = GameController.c;
        if (button == null) Host.Run(() => Util.GoToGamePlay()); else GameFixture.Tap(GameObject.Find(button).transform);
        Assert.True(Host.RunUntil(() => GameController.c != null && GameController.c != old && !SceneFader.instance.canvas.activeSelf));
        Host.RunFrames(2);
        return GameController.c;
    }

    static void Lose(GameController game, int hits)
    {
        Host.Run(() => { game.StartGame(); for (int i = 0; i < hits; i++) game.Hit(); game.GameOver(); });
        Host.RunFrames(1);
    }

    static void Tap(string name)
    {
        GameFixture.Tap(UIController.ui.continueui.transform.Find(name));
        Host.RunFrames(2);
    }

    const string Offer = "UIController/ContinueUI1(Clone)/";

    // A lost play offers the continue with the points to the best; 50 diamonds pay it and the play goes on.
    [Fact]
    public void LostPlayContinuesForFiftyDiamonds()
    {
        GameFixture.StartHome();
        PlayerPrefs.SetInt("bestscoreTotal", 10);
        GameController game = Play();
        Host.Run(() => CoreData.instance.SetDiamonds(50));
        Lose(game, 3);
        Assert.Contains(Offer + "ContinueText: <size=42><color='#FFBC00'> 7 </color></size> more points to beat your best!", Scenes.Screen());
        Assert.Contains(Offer + "CountDown: 3", Scenes.Screen());
        Tap("Diamond");
        Assert.True(game.game);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ContinueShortOfDiamondsCountsDownAndTheVideoContinuesOnce()
    {
        GameFixture.StartHome();
        GameController game = Play();
        Lose(game, 3);
        // 15 diamonds are too few: the shop asks for 35 more; the countdown runs on to game over.
        Tap("Diamond");
        Assert.Contains("TopBar/OverlayCanvas/Shop(Clone)/Window/Title: You need 35 more diamonds", Scenes.Screen());
        var counts = new List<string>();
        while (UIController.ui.continueui.activeSelf && counts.Count < 300)
        {
            string now = UIController.ui.continueui.GetComponent<ContinueUI>().countDownText.text;
            if (counts.Count == 0 || counts[^1] != now) counts.Add(now);
            Host.Frame();
        }
        Assert.Equal(new[] { "3", "2", "1", "0" }, counts);
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.False(game.game);

        // The best beaten, it reads "Continue?"; the video (its button hidden, the view's own choice)
        // continues it; a second loss goes straight to game over.
        game = Play();
        Lose(game, 20);
        Assert.Contains(Offer + "ContinueText: Continue?", Scenes.Screen());
        Tap("Video");
        Assert.True(game.game);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.True(SuperpoweredSDK.instance.IsPlaying());
        Host.Run(() => game.GameOver());
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // The Play tap opens the HUD on level 1; hits count the score and fill the bar toward the rule's 40 tiles.
    [Fact]
    public void HudShowsTheLevelAndFollowsTheHits()
    {
        GameFixture.StartHome();
        GameController game = Play("Play");
        Assert.Equal(new[] { "LevelUI/LevelBar/Current: 1", "LevelUI/LevelBar/Next: 2", "LevelUI/SongName: Song: First Light",
            "LevelUI/SelectMode/Text: GAME MODE:\\nLEVELS", "TopBar/Score/Text: 0" }, Scenes.Screen());
        Host.Run(() => { game.StartGame(); for (int i = 0; i < 10; i++) game.Hit(); });
        Host.RunSeconds(1);
        Assert.Equal(new[] { "LevelUI/LevelBar/Current: 1", "LevelUI/LevelBar/Next: 2", "TopBar/Score/Text: 10" }, Scenes.Screen());
        Assert.Equal(0.25f, game.levelUI.progressBar.fillAmount, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LevelPassesAtItsTilesMilestonesBestAndEndlessMode()
    {
        GameFixture.StartHome();
        PlayerPrefs.SetInt("bestscoreTotal", 1200);
        CoreData.SetGameLevel(4);
        GameController game = Play();
        Host.RunSeconds(2);
        Assert.Contains("LevelUI/BestScore: Best: 1,200", Scenes.Screen());

        // Level 4's rule is 40 tiles: the 39th does not pass it, the 40th does; level 5's rule is 50.
        Host.Run(() => { game.StartGame(); for (int i = 0; i < 39; i++) game.Hit(); });
        Assert.Equal(4, CoreData.GetGameLevel());
        Host.Run(() => game.Hit());
        Assert.Equal(5, CoreData.GetGameLevel());
        Host.RunSeconds(0.8f);
        Assert.Contains("LevelUI/NewLevel: Level 4 passed!", Scenes.Screen());
        Host.RunSeconds(2);
        Host.Run(() => { for (int i = 0; i < 25; i++) game.Hit(); });
        Host.RunSeconds(1);
        Assert.Contains("LevelUI/LevelBar/Current: 5", Scenes.Screen());
        Assert.Equal(0.5f, game.levelUI.progressBar.fillAmount, 2);

        // Milestones: from 1000 the point effect, from 3000 the emo.
        TopBar bar = TopBar.instance;
        Host.Run(() => { while (game.GetScore() < 999) game.Hit(); });
        Assert.False(bar.effectPointScore.isPlaying);
        Host.Run(() => game.Hit());
        Assert.True(bar.effectPointScore.isPlaying);
        Host.Run(() => { while (game.GetScore() < 3000) game.Hit(); });
        Assert.True(bar.emoImage.gameObject.activeSelf);

        Host.Run(() => game.GameOver());
        Assert.Equal(3000, CoreData.GetBestScore());

        // The mode button switches to endless and plays again, showing the endless level.
        Play();
        Play("SelectMode");
        Assert.False(CoreData.IsLevelMode());
        Assert.Contains("LevelUI/SelectMode/Text: GAME MODE:\\nENDLESS", Scenes.Screen());
        Assert.Contains("LevelUI/EndlessLevel/Text: " + CoreData.GetGameLevel(), Scenes.Screen());
        Assert.Empty(Host.Errors);
    }
}
