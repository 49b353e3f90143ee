/*
 * Persistent singleton music player with two back ends, chosen on each call by
 * Configuration.instance.isSuperpowered. One is static methods on a native Java class reached
 * through JNI; the other is a Unity AudioSource added to this object. The native side works in
 * milliseconds, so positions and lengths are converted at each boundary. Callers load a track,
 * poll IsReady, then play, pause, seek or fade it; both fades share one coroutine slot.
 * Application pause and quit are forwarded to the native player.
 */
using UnityEngine;

public class SuperpoweredSDK : MonoBehaviour
{
    public static SuperpoweredSDK instance;

    float currentPosition;

    AudioSource audioSource;
    AndroidJavaClass unityPlayer;
    AndroidJavaObject activity;
    AndroidJavaObject context;
    AndroidJavaClass musicPlay;

    const float VOLUME = 1f;

    [HideInInspector]
    public float musicLength;

    /// <summary>
    /// Readiness for the AudioSource path; the native path asks the Java side instead.
    /// </summary>
    bool isReady = false;

    Coroutine coroutine = null;
    /// <summary>
    /// Last volume given to SetVolume, which GetVolume returns without querying either back end.
    /// </summary>
    private float currVolume = VOLUME;

    public bool isPlayingWhenPause;

    /// <summary>
    /// 获取安卓系统SDK版本号
    /// </summary>
    /// <returns></returns>
    public static int GetAndroiSDKInt()
    {
        // Reads Build.VERSION.SDK_INT through JNI; the using block disposes the Java class
        // reference.
        using (
            AndroidJavaClass jo = new AndroidJavaClass("android.os.Build$VERSION")
            )
        {
            return jo.GetStatic<int>("SDK_INT");
        }
    }
    /// <summary>
    /// 是否使用AudioSource播放音乐
    /// </summary>
    /// <returns></returns>
    public static bool CheckUsingAudioSource()
    {
        return false;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);

            // Only the first instance sets up the native player; duplicates are destroyed without
            // touching it.
            InitInstance();
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }
    }

    void InitInstance()
    {
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        musicPlay = new AndroidJavaClass("com.minonia.superpowered.MusicPlay");
        // The context is handed over before InitAudio, and both run before any other static call
        // on this class.
        musicPlay.CallStatic<string>("SetContext", activity);
        musicPlay.CallStatic<string>("InitAudio");
        // Created even when the native back end is used; with playOnAwake off, nothing plays until
        // asked.
        gameObject.AddComponent<AudioSource>();
        audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
    }

    public void LoadMusic(string path, bool isPlayAfterLoad = false, bool isLoop = false)
    {
        // Cleared before loading so that polling does not see the previous track's state.
        isReady = false;
        musicLength = 0f;

        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredLoadMusic", path, isPlayAfterLoad, isLoop);
        }
        else
        {
            audioSource.loop = isLoop;
            StartCoroutine(AudioClipLoadMusic(path, isPlayAfterLoad));
        }
    }

    public void RemoveMusic(string path)
    {
    }

    void SetReady(string ready)
    {
        // Any string other than "1" clears readiness.
        if (ready == "1")//载入成功
        {
            isReady = true;
        }
        else
        {
            isReady = false;
        }
    }

    public float[] GetBPM(string path)
    {
        string bpm = musicPlay.CallStatic<string>("onSuperpoweredGetBPM", path);
        return ParseBPM(bpm);
    }

    public string AndroidSdCardPath()
    {
        return musicPlay.CallStatic<string>("onSuperpoweredSDCardDir");
    }
    public string GetDeviceCountry()
    {
        return musicPlay.CallStatic<string>("GetDeviceCountry");
    }


    public float[] ParseBPM(string bpmStr)
    {
        // Defaults of 120 bpm and a start of 0 are returned as they are for a null or empty
        // string.
        float bpm = 120;
        float startTime = 0;
        if (!string.IsNullOrEmpty(bpmStr))
        {
            try
            {
                // Expects bpm, a vertical bar, then an offset in milliseconds. For 120|500, one
                // beat is 0.5 s and the start is 0.5 + 0.835 × 0.5 = 0.9175, reduced modulo the
                // beat to 0.4175. On a parse failure the values reached so far are kept, so a
                // missing offset returns the parsed bpm with a start of 0.
                string[] sp = bpmStr.Split('|');
                bpm = float.Parse(sp[0]);
                float sec = 60 / bpm;
                startTime = float.Parse(sp[1]) / 1000 + 0.835f * sec;
                if (startTime > sec)
                {
                    startTime %= sec;
                }
            }
            catch { }
        }
        return new float[] { bpm, startTime };
    }

    public void PlayMusic()
    {
        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredPlay");
        }
        else
        {
            audioSource.Play();
        }
    }

    public void PauseMusic()
    {
        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredPause");
        }
        else
        {
            audioSource.Pause();
        }
    }

    public void SetSpeed(float speed)
    {
        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredSetSpeed", speed);
        }
        else
        {
            // Only the AudioSource path caps speed at 3; pitch changes tempo and pitch together.
            if (speed > 3f)
            {
                speed = 3f;
            }
            audioSource.pitch = speed;
        }
    }

    public void UpdateMusicLength()
    {
        if (Configuration.instance.isSuperpowered)
        {
            // Native length arrives as integer milliseconds, so 215000 becomes 215 seconds.
            musicLength = musicPlay.CallStatic<int>("onSuperpoweredGetCurrentLength")/1000f;
        }
        else
        {
            // Requires a clip assigned by a successful load.
            musicLength = audioSource.clip.length;
        }
    }

    public void SetPosition(float position, bool andStop = false)
    {
        if (Configuration.instance.isSuperpowered)
        {
            // Seconds are sent as milliseconds.
            musicPlay.CallStatic<string>("onSuperpoweredSetPosition", position * 1000f, andStop, false);
        }
        else
        {
            audioSource.time = position;
            // On the AudioSource path, seeking also resumes playback unless andStop is set.
            if (andStop)
            {
                audioSource.Pause();
            }
            else
            {
                audioSource.Play();
            }
        }
    }

    public float GetPosition()
    {
        float position = 0;

        if (Configuration.instance.isSuperpowered)
        {
            position = musicPlay.CallStatic<float>("onSuperpoweredGetPosition") / 1000f;
        }
        else
        {
            position = audioSource.time;
        }

        return position;
    }

    public float GetVolume() 
    {
        return currVolume;
    }

    public void SetVolume(float volume)
    {
        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredSetVolume", volume);
        }
        else
        {
            audioSource.volume = volume;
        }

        currVolume = volume;
    }

    public bool IsPlaying()
    {
        if (Configuration.instance.isSuperpowered)
        {
            return musicPlay.CallStatic<bool>("onSuperpoweredIsPlaying");
        }
        return audioSource.isPlaying;
    }

    public bool IsReady()
    {
        if (Configuration.instance.isSuperpowered)
        {
            // Codes 0 and 2 both count as ready; IsFinished treats only 2 as played to the end.
            int r = musicPlay.CallStatic<int>("onSuperpoweredLoadMusicResult");
            return r == 0 || r == 2;
        }
        return isReady;
    }

    public bool IsFinished()
    {
        if (Configuration.instance.isSuperpowered)
        {
            //分析audio中播放文件是否播放完
            return musicPlay.CallStatic<int>("onSuperpoweredLoadMusicResult") == 2;
        }
        // A clip that has played to its end stops and goes back to 0.
        return isReady && !audioSource.isPlaying && audioSource.time == 0f;
    }

    public void SmoothPause(float sec, bool resetPosition = true)
    {
        // Both fades store into the same field, so starting either one stops any fade still
        // running.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(_SmoothPause(sec, resetPosition));
    }

    public void SmoothPlay(float sec, float vol)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(_SmoothPlay(sec, vol));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (musicPlay != null && Configuration.instance.isSuperpowered)
        {
            if (pauseStatus)
            {
                // Captured before pausing, since IsPlaying would report false afterwards.
                isPlayingWhenPause = IsPlaying();
                musicPlay.CallStatic<string>("onSuperpoweredPause");
                musicPlay.CallStatic<string>("onSuperpoweredBackground");
            }
            else
            {

                musicPlay.CallStatic<string>("onSuperpoweredForeground");
                if (isPlayingWhenPause)
                {
                    musicPlay.CallStatic<string>("onSuperpoweredPlay");
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        if (Configuration.instance.isSuperpowered)
        {
            musicPlay.CallStatic<string>("onSuperpoweredDestroy");
        }
    }

    System.Collections.IEnumerator AudioClipLoadMusic(string path, bool isPlayAfterLoad)
    {
        // WWW needs a file URL to read a local path.
        path = "file://" + path;
        WWW www = new WWW(path);
        yield return www;

        //no error
        if (www.error == null)
        {
            AudioClip currentItem = www.GetAudioClip();
            // A clip counts only when its data is fully loaded; any other state, or a request
            // error, leaves isReady false.
            if (currentItem.loadState.Equals(AudioDataLoadState.Loaded))
            {
                //load successfully
                audioSource.clip = currentItem;
                isReady = true;
                if (isPlayAfterLoad)
                {
                    audioSource.Play();
                }
            }
            else
            {
                //fail to load
                isReady = false;
            }
        }
        else
        {
            isReady = false;
        }
        // Disposed on every path once the request finishes.
        www.Dispose();
    }

    System.Collections.IEnumerator _SmoothPause(float timer, bool resetPosition = true)
    {
        float original = GetVolume();
        float destination = 0f;
        if (timer > 0f)
        {
            float t = 0;
            while (t < 1f)
            {
                // Unscaled time keeps the fade running while Time.timeScale is 0; with a timer of
                // 0.5 at 60 fps, t grows about 0.033 per frame, about 30 frames.
                t += Time.unscaledDeltaTime / timer;
                SetVolume(Mathf.Lerp(original, destination, t));
                yield return null;
            }
        }
        // Volume stays at 0 after this, so playback resumed with PlayMusic alone is silent until a
        // volume is set.
        PauseMusic();
        SetVolume(destination);
        if (resetPosition)
        {
            // Seeks to 0 with andStop true so the track stays paused.
            instance.SetPosition(0, true);
        }
    }

    System.Collections.IEnumerator _SmoothPlay(float timer, float destination)
    {
        // Playback starts at volume 0, so with music turned off in settings the track runs
        // silently.
        PlayMusic();
        SetVolume(0);
        if (!Configuration.instance.MusicIsOn())
        {
            yield break;
        }

        float original = 0;
        // A zero timer or target skips the fade and sets the target directly.
        if (timer > 0f && destination > 0f)
        {
            float t = 0;
            while (t < 1f)
            {
                t += Time.unscaledDeltaTime / timer;
                SetVolume(Mathf.Lerp(original, destination, t));
                yield return null;
            }
        }
        SetVolume(destination);
    }

    public static string GetStreamingPath()
    {
        // Android streaming-assets URL inside the APK.
        string relPath = "jar:file://" + Application.dataPath + "!/assets/";
        return relPath;
    }

    public static string GetPersistentPath()
    {
        // The trailing slash lets callers append a file name.
        string relPath = Application.persistentDataPath + "/";
        return relPath;
    }
}
