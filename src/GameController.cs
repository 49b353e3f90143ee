using System.Collections;
using System.Collections.Generic;
using ContentReader;
using UnityEngine;

/// <summary>
/// One play of the current song: prepare, start, hits, game over, continue and leaving, each told
/// to the subscribers. A level ends after its rule's tiles are hit.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController c;

    public bool game;
    public bool isLevel;
    public bool isSwitchingLevel;
    public LevelUI levelUI;
    int score;
    List<GameSubscriber> subscribers = new List<GameSubscriber>();
    static bool played;

    void Awake()
    {
        c = this;
    }

    IEnumerator Start()
    {
        // A frame later, when every subscriber's Start has added it.
        yield return null;
        PrepareGame();
    }

    /// <summary>
    /// Back home after a play, the full-screen ad comes first.
    /// </summary>
    public static void ShowFSFirst()
    {
        if (played)
        {
            played = false;
            AdsManager.ShowInterstitialAdControl();
        }
    }

    public int GetScore()
    {
        return score;
    }

    // Every hit scores one: there is no bonus.
    public int GetBonusScore()
    {
        return 0;
    }

    public void addSubcriber(GameSubscriber subscriber)
    {
        subscribers.Add(subscriber);
    }

    void PrepareGame()
    {
        game = false;
        score = 0;
        isLevel = CoreData.IsLevelMode();
        Ball.b.hitCount = 0;
        Spawner.s.spawnCount = 0;
        SetLevelTiles();
        TopBar.instance.GamePrepare();
        if (isLevel)
        {
            levelUI.SetUI();
        }
        else
        {
            levelUI.SetEndless();
        }
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.gamePrepare();
        }
    }

    void SetLevelTiles()
    {
        // Levels past the last rule keep the last one.
        Spawner.s.endGameTrigger = GAME_CONFIG.config[System.Math.Min(CoreData.GetGameRuleLevel(), GAME_CONFIG.config.Count - 1)].tiles;
    }

    public void StartGame()
    {
        game = true;
        played = true;
        // Plays at volume 0 while music is off, so the beat goes on.
        SuperpoweredSDK.instance.SmoothPlay(0f, 1f);
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.gameStart();
        }
    }

    public void Hit()
    {
        score++;
        Ball.b.hitCount++;
        Spawner.s.spawnCount++;
        TopBar.instance.UpdateScore(score);
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.onGame();
        }
        if (isLevel && !isSwitchingLevel && Ball.b.hitCount >= Spawner.s.endGameTrigger)
        {
            StartCoroutine(PassLevel());
        }
    }

    /// <summary>
    /// Every tile of the level is hit: the level is passed, and the next one goes on from its start.
    /// </summary>
    IEnumerator PassLevel()
    {
        isSwitchingLevel = true;
        levelUI.PassLevelEffect();
        CoreData.IncreaseGameLevel();
        SetLevelTiles();
        yield return new WaitForSeconds(1f);
        Ball.b.hitCount = 0;
        isSwitchingLevel = false;
        levelUI.NewLevelEffect();
        yield return new WaitForSeconds(1f);
        levelUI.SetUI();
    }

    public void GameOver()
    {
        game = false;
        SuperpoweredSDK.instance.PauseMusic();
        CoreUser.instance.ReportScore(score, CoreData.instance.GetCurrentSong().path);
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.gameOver();
        }
    }

    /// <summary>
    /// The caller has paid (ContinueUI the diamonds, AdsManager the video).
    /// </summary>
    public void GameContinue(SONG_PLAY_COST cost)
    {
        game = true;
        SuperpoweredSDK.instance.PlayMusic();
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.gameContinue();
        }
    }

    public void OffGame()
    {
        game = false;
        foreach (GameSubscriber subscriber in subscribers)
        {
            subscriber.offGame();
        }
        Util.GoHome();
    }
}
