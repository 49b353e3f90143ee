using UnityEngine;

/// <summary>
/// The player's settings and the session's flags. The developer flags and no-ads are read back from
/// the PlayerPrefs keys DevInfo and AddNoAds write.
/// </summary>
public class Configuration : MonoBehaviour
{
    public enum FreeGifts { SHOW, CLOSE }

    public static Configuration instance;

    // A developer build: the home list shows the developer panel's button.
    public bool admin;

    [HideInInspector]
    public bool isNoAds;
    [HideInInspector]
    public bool gameloaded;
    [HideInInspector]
    public bool isDebug;
    [HideInInspector]
    public bool isSuperpowered;
    [HideInInspector]
    public bool isAutoPlay;
    [HideInInspector]
    public bool allowEndless;
    [HideInInspector]
    public bool showFacebookLogin = true;
    [HideInInspector]
    public FreeGifts showFreeGifts;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            InitSettings();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void InitSettings()
    {
        isNoAds = PlayerPrefs.GetInt("noads", 0) == 1;
        isDebug = PlayerPrefs.GetInt("IsDebug", 0) == 1;
        // The device's own player (Superpowered) unless the developer panel switched it off.
        isSuperpowered = PlayerPrefs.GetInt("IsSuperpowered", 1) == 1;
        isAutoPlay = PlayerPrefs.GetInt("isAutoPlay", 0) == 1;
    }

    public void AddNoAds()
    {
        isNoAds = true;
        PlayerPrefs.SetInt("noads", 1);
    }

    public bool SoundIsOn()
    {
        return PlayerPrefs.GetInt("sound", 1) == 1;
    }

    public void SetSoundOn()
    {
        PlayerPrefs.SetInt("sound", 1);
    }

    public void SetSoundOff()
    {
        PlayerPrefs.SetInt("sound", 0);
    }

    public bool MusicIsOn()
    {
        return PlayerPrefs.GetInt("music", 1) == 1;
    }

    public void SetMusicOn()
    {
        PlayerPrefs.SetInt("music", 1);
    }

    public void SetMusicOff()
    {
        PlayerPrefs.SetInt("music", 0);
    }

    public static bool isAdmin()
    {
        return instance.admin;
    }

    // This game has no intro (tutorial), so the daily gift may open on the first home screen.
    public static bool IntroIsOn()
    {
        return false;
    }

    // The first local song is added free (SongList.freeAdding).
    public static bool FreeAddSongIsOn()
    {
        return true;
    }

    // Empty until the player picks a language; the device's language is used then.
    public static string GetLanguageID()
    {
        return PlayerPrefs.GetString("language", string.Empty);
    }

    public static void SetLanguageID(string id)
    {
        PlayerPrefs.SetString("language", id);
    }
}
