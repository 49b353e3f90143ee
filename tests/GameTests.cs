using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 12: continue after losing (ContinueUI). Job 13: the game HUD (GameController, LevelUI, TopBar).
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

    [Fact]
    public void ContinueCountsDownPaysOrPlaysVideo()
    {
        GameFixture.StartHome();
        PlayerPrefs.SetInt("bestscoreTotal", 10);
        GameController game = Play();
        Lose(game, 3);
        string offer = "UIController/ContinueUI1(Clone)/";
        Assert.Contains(offer + "ContinueText: <size=42><color='#FFBC00'> 7 </color></size> more points to beat your best!", Scenes.Screen());
        Assert.Contains(offer + "CountDown: 3", Scenes.Screen());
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

        // 50 diamonds pay the continue; a second loss goes straight to game over.
        game = Play();
        Host.Run(() => CoreData.instance.SetDiamonds(60));
        Lose(game, 1);
        Tap("Diamond");
        Assert.True(game.game);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Host.RunSeconds(4);
        Assert.False(UIController.ui.gameover.activeSelf);
        Host.Run(() => game.GameOver());
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.False(UIController.ui.continueui.activeSelf);

        // The video continues it (the button is hidden, the view's own choice), and the best beaten
        // reads "Continue?".
        game = Play();
        Lose(game, 20);
        Assert.Contains(offer + "ContinueText: Continue?", Scenes.Screen());
        Tap("Video");
        Assert.True(game.game);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.True(SuperpoweredSDK.instance.IsPlaying());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HudFollowsThePlay()
    {
        GameFixture.StartHome();
        PlayerPrefs.SetInt("bestscoreTotal", 1200);
        GameController game = Play("Play");
        Assert.Equal(new[] { "LevelUI/LevelBar/Current: 1", "LevelUI/LevelBar/Next: 2", "LevelUI/SongName: Song: First Light",
            "LevelUI/SelectMode/Text: GAME MODE:\\nLEVELS", "TopBar/Score/Text: 0" }, Scenes.Screen());
        Host.RunSeconds(2);
        Assert.Contains("LevelUI/BestScore: Best: 1,200", Scenes.Screen());

        LevelUI level = GameObject.Find("LevelUI").GetComponent<LevelUI>();
        Host.Run(() => game.StartGame());
        Host.RunSeconds(1);
        Assert.Equal(new[] { "LevelUI/LevelBar/Current: 1", "LevelUI/LevelBar/Next: 2", "TopBar/Score/Text: 0" }, Scenes.Screen());
        Host.Run(() => { while (game.GetScore() < 10) game.Hit(); });
        Host.RunSeconds(1);
        Assert.Equal(0.2f, level.progressBar.fillAmount, 2);

        // The level's last tile passes it; the next level goes on.
        Host.Run(() => { while (game.GetScore() < Spawner.s.endGameTrigger) game.Hit(); });
        Host.RunSeconds(0.8f);
        Assert.Contains("LevelUI/NewLevel: Level 1 passed!", Scenes.Screen());
        Assert.Equal(2, CoreData.GetGameLevel());
        Host.RunSeconds(0.5f);
        Assert.Equal("New level!", level.newLevelText.text);
        Host.RunSeconds(1.5f);
        Assert.Contains("LevelUI/LevelBar/Current: 2", Scenes.Screen());

        // Milestones: from 1000 the point effect, from 3000 the emo.
        TopBar bar = TopBar.instance;
        Host.Run(() => { while (game.GetScore() < 999) game.Hit(); });
        Assert.False(bar.effectPointScore.isPlaying);
        Host.Run(() => game.Hit());
        Assert.True(bar.effectPointScore.isPlaying);
        Assert.False(bar.emoImage.gameObject.activeSelf);
        Host.Run(() => { while (game.GetScore() < 3000) game.Hit(); });
        Assert.True(bar.emoImage.gameObject.activeSelf);
        Assert.Equal("3,000", bar.scoreText.text);

        Host.Run(() => game.GameOver());
        Assert.False(level.newLevelText.gameObject.activeSelf);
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
