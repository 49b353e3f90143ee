/*
 * Drives the level HUD: song title, best score, progress bar, level banners, game-mode selector
 * and endless counter. It registers with GameController in Start and reacts to its prepare, start,
 * in-game and game-over callbacks. Most visibility changes run through ZoomEffect coroutines,
 * which scale an object uniformly and disable it when it shrinks to zero. StopAllCoroutines
 * therefore runs before new states so that earlier animations cannot override them. Progress is a
 * target value that Update eases the bar toward.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class LevelUI : MonoBehaviour, GameSubscriber
{
    public GameObject levelBar;
    public Image progressBar;
    public Text currentLevel;
    public Text nextLevel;
    public Text newLevelText;
    public Text songNameText;
    public Text bestScoreText;
    public Text currentEndlessLevel;
    public Text selectModeText;
    public Sprite selectModebg1;
    public Sprite selectModebg2;

    private float destinationProgress;

    void Start()
    {
        GameController.c.addSubcriber(this);

        if (RemoteCfg.GetInt(RemoteCfg.Key.Difficulty_ForceUpdate) == 0)
        {
            this.songNameText.text = LocalizationManager.instance.GetLocalizedValue("SONG_X").Replace("{0}", CoreData.instance.GetCurrentSong().name);
        }
        else
        {
            this.songNameText.text = "DifficultyID = " + RemoteCfg.GetInt(RemoteCfg.Key.Difficulty_ForceUpdate);
        }
        UpdateTextMode();
    }

    void Update()
    {
        // Moves the fill a tenth of the remaining gap each frame, so the speed depends on frame
        // rate; from 0 toward 0.5 it reads 0.05, then 0.095.
        this.progressBar.fillAmount += (this.destinationProgress - this.progressBar.fillAmount) / 10f;
    }

    public void gameContinue()
    {

    }

    public void gameStart()
    {
        // Stops prepare-phase zooms, such as the delayed best-score pop-in, so they cannot
        // reappear after the labels shrink.
        StopAllCoroutines();
        selectModeText.transform.parent.gameObject.SetActive(false);
        if (bestScoreText.gameObject.activeSelf)
        {
            StartCoroutine(ZoomEffect(bestScoreText.gameObject, 1, 0, 0f, 0.3f));
        }
        if (songNameText.gameObject.activeSelf)
        {
            StartCoroutine(ZoomEffect(songNameText.gameObject, 1, 0, 0f, 0.3f));
        }
        if (newLevelText.gameObject.activeSelf)
        {
            StartCoroutine(ZoomEffect(this.newLevelText.gameObject, 1, 0, 0f, 0.3f));
        }            
        if (currentEndlessLevel.transform.parent.gameObject.activeSelf)
        {
            // The endless counter shrinks after a 0.3 second delay, unlike the other labels.
            StartCoroutine(ZoomEffect(currentEndlessLevel.transform.parent.gameObject, 1, 0, 0.3f, 0.3f));
        }

        TopBar.instance.ScorePointPrepare();
    }

    public void gamePrepare()
    {
        // Two coroutines on one label: it appears at full size at once, then after 2 seconds
        // shrinks over 0.1 seconds and is disabled.
        StartCoroutine(this.ZoomEffect(this.songNameText.gameObject, 0f, 1f, 0f, 0f));
        StartCoroutine(this.ZoomEffect(this.songNameText.gameObject, 1f, 0f, 2f, 0.1f));
        if(CoreData.GetBestScore() > 0)
        {
            this.bestScoreText.text = LocalizationManager.instance.GetLocalizedValue("BEST_X").Replace("{0}", Util.KiloFormat(CoreData.GetBestScore()));       
            // Appears at 2.1 seconds, just after the song name is gone; skipped when there is no
            // best score yet.
            StartCoroutine(this.ZoomEffect(this.bestScoreText.gameObject, 0f, 1f, 2.1f, 0.3f));
        }
        // The mode selector shows only before any score, and only when endless is enabled both in
        // remote config and in Configuration.
        if ((GameController.c.GetScore() == 0 && RemoteCfg.GetBool(RemoteCfg.Key.Enable_Endless)) && Configuration.instance.allowEndless)
        {
            selectModeText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            selectModeText.transform.parent.gameObject.SetActive(false);
        }
        this.destinationProgress = 0f;
        this.progressBar.fillAmount = 0f;
    }

    public void gameOver()
    {
        // Stopping coroutines first keeps a pending zoom from reactivating the labels hidden
        // below.
        StopAllCoroutines();
        songNameText.gameObject.SetActive(false);
        bestScoreText.gameObject.SetActive(false);
        newLevelText.gameObject.SetActive(false);
    }

    public void onGame()
    {
        SetPercent();
    }

    public void offGame()
    {

    }

    public void SwitchMode()
    {
        CoreData.SwitchGameMode();
        Util.GoToGamePlay();
    }

    public void UpdateTextMode()
    {
        if(CoreData.IsLevelMode())
        {
            selectModeText.text = "GAME MODE:\nLEVELS";
            selectModeText.transform.parent.GetComponent<Image>().sprite = selectModebg2;
        }
        else
        {
            selectModeText.text = "GAME MODE:\nENDLESS";
            selectModeText.transform.parent.GetComponent<Image>().sprite = selectModebg1;
        }
    }

    public void SetEndless()
    {
        StopAllCoroutines();
        // The scale is reset because an earlier zoom may have left the counter's panel at zero.
        currentEndlessLevel.transform.parent.localScale = Vector3.one;
        levelBar.SetActive(false);
        currentEndlessLevel.text = CoreData.GetGameLevel().ToString();
        currentEndlessLevel.transform.parent.gameObject.SetActive(true);
    }

    public void SetUI()
    {
        this.currentLevel.text = CoreData.GetGameLevel().ToString();
        this.nextLevel.text = (CoreData.GetGameLevel() + 1).ToString();

        SetPercent();
        NewLevelEffectEnd();
    }

    public void PassLevelEffect()
    {
        StartCoroutine(ZoomEffect(this.levelBar, 1,0,0f,0.5f));
        StartCoroutine(this.ZoomEffect(this.newLevelText.gameObject, 0f, 1f, 0f, 0.5f));
        this.newLevelText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL_X_PASSED").Replace("{0}", CoreData.GetGameLevel().ToString());
    }

    public void NewLevelEffect()
    {
        StartCoroutine(this.ZoomEffect(this.newLevelText.gameObject, 0f, 1f, 0f, 0.5f));
        if(GameController.c.isLevel)
        {
            this.newLevelText.text = LocalizationManager.instance.GetLocalizedValue("NEW_LEVEL");
        }
        else
        {
            this.newLevelText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL_X").Replace("{0}", CoreData.GetGameLevel().ToString());
        }
        // Each new-level banner also requests an interstitial through the Android activity.
        AdsManager.ShowInterstitialAdControl();
    }

    public void NewLevelEffectEnd()
    {
        // During play, the bar zooms in and the banner zooms out over 0.5 seconds; otherwise the
        // bar snaps to full size.
        if (GameController.c.game)
        {
            StartCoroutine(this.ZoomEffect(this.levelBar, 0f, 1f, 0f, 0.5f));
            StartCoroutine(this.ZoomEffect(this.newLevelText.gameObject, 1f, 0f, 0f, 0.5f));
        }
        else
        {
            StartCoroutine(this.ZoomEffect(this.levelBar, 0f, 1f, 0f, 0f));
        }

    }

    public void SetPercent()
    {
        // Progress is hits divided by the end-game trigger: 30 hits with a trigger of 120 targets
        // 0.25. With nothing spawned, no trigger, or a level switch under way, the target and the
        // bar both drop to 0 at once, skipping the easing.
        if (Spawner.s.spawnCount > 0 && Spawner.s.endGameTrigger > 0 && !GameController.c.isSwitchingLevel)
        {
            this.destinationProgress = (float)Ball.b.hitCount / Spawner.s.endGameTrigger;
        }
        else
        {
            destinationProgress = 0;
            progressBar.fillAmount = 0;
        }
    }

    public IEnumerator ZoomEffect(GameObject item, float start, float end, float delay, float time)
    {
        // With a time of 0 the loop is skipped and the scale snaps to end; an end of zero then
        // disables the object, which is how callers hide things.
        yield return new WaitForSeconds(delay);
        item.SetActive(true);
        float t = 0f;
        Vector3 original = Vector3.one * start;
        Vector3 destination = Vector3.one * end;
        while (t < time)
        {
            t += Time.deltaTime;
            item.transform.localScale = Vector3.Lerp(original, destination, t / time);
            yield return null;
        }
        item.transform.localScale = destination;
        if (Mathf.Approximately(0f, end))
        {
            item.SetActive(false);
        }
    }
}
