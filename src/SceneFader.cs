/*
 * Persistent singleton that fades the screen to black, loads a scene, and fades back in after
 * every scene load. When a song is given, FadeOut first makes sure its audio is on disk and in
 * memory before starting the scene load. It downloads new remote data behind a progress bar or
 * waits for a pending file, then loads the file into the audio SDK, each wait except the download
 * under a 5-second limit. Any failure goes through DownloadFailed, which hides the fader, shows a
 * message and clears isAnimated. An error stored by SetError is shown after the next fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour
{
    public static SceneFader instance;
    public Image img;
    public Text text;
    public AnimationCurve curve;
    public GameObject canvas;

    AsyncOperation async;
    private Color tColor = new Color(0, 0, 0, 0);
    [HideInInspector()]
    public bool isAnimated;
    /// <summary>
    /// Seconds allowed for a pending file to become ready and, separately, for the SDK to report
    /// the music loaded.
    /// </summary>
    private float loadSongTime = 5f;

    // remote file
    public GameObject loadingBar;
    public Image overlay;
    public Text overlayText;
    public Image loadingProgress;
    public Text percent;
    string messageError;
    float startLoadTime;

    public bool allowFadeIn = true;

    void Awake()
    {
        //Singleton :
        if (instance == null)
        {
            instance = this;
            // keep it alive across scene loads
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            // destroy
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The object persists across loads, so this handler fires for every later scene.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void ShowOverlay(bool fade = false, bool showText = true)
    {
        canvas.SetActive(true);
        overlay.gameObject.SetActive(true);
        if (fade)
        {
            // Starts fully transparent and cross-fades to opaque over 0.3 seconds.
            overlay.canvasRenderer.SetAlpha(0);
            overlay.CrossFadeAlpha(1, 0.3f, false);
        }
        else
        {
            overlay.canvasRenderer.SetAlpha(1);
        }
        overlayText.gameObject.SetActive(showText);
    }

    public void HideOverlay()
    {
        canvas.SetActive(false);
        overlay.gameObject.SetActive(false);
    }

    public void SetError(string error)
    {
        messageError = error;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        isAnimated = false;
        // Setting allowFadeIn to false suppresses exactly one fade-in: the next load skips it and
        // restores the flag.
        if (allowFadeIn)
        {
            StartCoroutine(FadeIn());
        }
        else
        {
            allowFadeIn = true;
        }
    }

    public void FadeTo(string scene, string song = null)
    {
        // The banner is hidden even when a transition is already running and the call is otherwise
        // ignored.
        AdsManager.instance.HideBanner();
        if (!isAnimated)
        {
            isAnimated = true;
            StartCoroutine(FadeOut(scene, song));
        }
    }

    IEnumerator FadeIn()
    {
        img.canvasRenderer.SetAlpha(1);
        this.text.transform.gameObject.SetActive(false);
        loadingBar.SetActive(false);

        // t falls by 3 per second, so the fade lasts about a third of a second, which is about 20
        // frames at 60 fps.
        float t = 1;
        while (t > 0)
        {
            t -= Time.deltaTime * 3;
            tColor.a = curve.Evaluate(t);
            img.color = tColor;
            yield return null;
        }

        canvas.SetActive(false);
        // The stored error is shown once and then cleared, so later fades do not repeat it.
        if (messageError != null)
        {
            Util.ShowMessage(messageError, 1);
            messageError = null;
        }
        AdsManager.instance.ShowBanner();
    }

    IEnumerator FadeOut(string scene, string song = null)
    {
        canvas.SetActive(true);
        loadingBar.SetActive(false);

        float t = 0;

        bool newData = false;
        // Only remote songs can need new data; a remote song missing from songList fails at once.
        if (song != null && !RemoteFilesData.instance.IsLocalSong(song))
        {
            if (!RemoteFilesData.instance.songList.ContainsKey(song))
            {
                DownloadFailed(scene, song);
                yield break;
            }

            newData = RemoteFilesData.instance.IsNewData(song);
        }

        if (!newData)
        {
            img.canvasRenderer.SetAlpha(1);
            while (t < 1)
            {
                t += Time.deltaTime * 3;
                tColor.a = curve.Evaluate(t);
                img.color = tColor;
                yield return null;
            }
        }

        if (newData)
        {
            AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.DOWNLOAD_SONG, false);

            if (HomeManager.instance != null)
            {
                // delay for showing 
                HomeManager.instance.ShowTips(2);
            }
            else if (UIController.ui != null)
            {
                UIController.ui.gameover.SetActive(false);

                tColor.a = 1;
                img.color = tColor;
                // Full color alpha combined with a renderer alpha of 0.7 leaves the fader dimmed
                // to 70% over the game view.
                img.canvasRenderer.SetAlpha(0.7f);
            }
        }
        else
        {

            // A song may still fail to load, so its scene load starts once it is ready.
            if (song == null)
            {
                async = SceneManager.LoadSceneAsync(scene);
                // For a scene-only transition the load starts here and is held inactive until the
                // final step of this coroutine.
                async.allowSceneActivation = false;
            }
            this.text.transform.gameObject.SetActive(true);
        }

        if (song != null)
        {
            if (newData)
            {
                RemoteFilesData.instance.PrepareRemoteData(song);
                percent.text = string.Empty;
                loadingProgress.fillAmount = 0;
                loadingBar.SetActive(true);

                // Polls once per frame; unlike the waits below, this loop has no time limit and
                // ends only on READY or an error.
                while (RemoteFilesData.instance.currentFileStatus != FILE_DATA_STATUS.READY)
                {
                    // check process
                    if (RemoteFilesData.instance.GetError() != null)
                    {
                        // if the file is complete but install onece fail, pass
                        if (RemoteFilesData.instance.currentFileStatus != FILE_DATA_STATUS.NEED_UPDATE)
                        {
                            DownloadFailed(scene, song);
                            yield break;
                        }
                        else
                        {
                            // Marking READY lets the song load from its existing local files and
                            // leaves the shared status ready for later callers.
                            RemoteFilesData.instance.currentFileStatus = FILE_DATA_STATUS.READY;
                            break;
                        }
                    }
                    // get progress
                    UpdateProgress();
                    yield return null;
                }

            }
            else
            {
                startLoadTime = Time.time;
                // A song that is already local ends this wait at once.
                while (RemoteFilesData.instance.currentFileStatus != FILE_DATA_STATUS.READY && !RemoteFilesData.instance.IsLocalSong(song))
                {
                    if (Time.time - startLoadTime > loadSongTime)
                    {
                        DownloadFailed(scene, song);
                        yield break;
                    }
                    yield return null;
                }
            }

            // prepare loading music
            if (!RemoteFilesData.instance.IsLocalSong(song))
            {
                // Remote songs play from their downloaded copy, and local ones from the song value
                // itself.
                SuperpoweredSDK.instance.LoadMusic(RemoteFilesData.LocalPath(song));
            }
            else
            {
                SuperpoweredSDK.instance.LoadMusic(song);
            }

            startLoadTime = Time.time;
            while (!SuperpoweredSDK.instance.IsReady())
            {
                if (Time.time - startLoadTime > loadSongTime)
                {
                    // if load to memory fail, delete song
                    if (!RemoteFilesData.instance.IsLocalSong(song))
                    {
                        // Only a downloaded copy is deleted; a local song's file is left alone.
                        RemoteFilesData.DeleteLocalFile(song);
                    }
                    DownloadFailed(scene, song);
                    yield break;
                }
                yield return null;
            }
            // update song length
            SuperpoweredSDK.instance.UpdateMusicLength();
            // load note now
            CoreData.SetCurrentSong(song);
            RemoteFilesData.instance.LoadCurrentNoteData();
            // This load starts only after the notes are loaded, and it is not held back, so it may
            // activate as soon as it finishes.
            async = SceneManager.LoadSceneAsync(scene);
        }

        if (song != null)
        {
            CoreData.SetCurrentSong(song);
        }
        // Releases the scene-only load held back above; for song loads the flag is already true.
        async.allowSceneActivation = true;
    }

    void DownloadFailed(string scene, string song)
    {
        canvas.SetActive(false);

        if (!RemoteFilesData.instance.IsLocalSong(song))
        {
            Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("DOWNLOAD_FAILED"), 1);
        }
        else
        {
            Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("CANT_LOAD_SONG") + ": " + song, 1);
        }
        // Clearing the flag lets FadeTo start a new transition.
        isAnimated = false;
    }

    void UpdateProgress()
    {
        float p = RemoteFilesData.instance.GetProgress();
        // The fill only moves forward; for example, progress 0.456 shows Math.Round(45.6), which
        // gives "46%".
        if (p > loadingProgress.fillAmount)
        {
            loadingProgress.fillAmount = RemoteFilesData.instance.GetProgress();
            percent.text = Math.Round(100 * loadingProgress.fillAmount) + "%";
        }
    }
}
