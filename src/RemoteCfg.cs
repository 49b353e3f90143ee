using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, as a remote config service would serve them. The config step of start-up
/// ends with EndLoad (FirebaseSDK calls it once Firebase is up or has failed).
/// </summary>
public class RemoteCfg : MonoBehaviour
{
    public enum Key
    {
        Ad_DelayBeforeFirstFS, Ad_DelayBetweenFS, Ad_DelayBetweenRVAndFS, Continue_UI_Style,
        Diamond_LOGIN_1ST, Diamond_Video_1st, Difficulty_ForceUpdate, Enable_Endless, Enable_NewArt,
        Enable_SaleOffIAP, FixLatency, Force_Theme, FriendPermission, Level_Enable, Price_Ball,
        Price_Upload_Song, Video_LocalSong
    }

    public static RemoteCfg instance;

    // Defaults: ad delays in seconds; the only art, continue view (ContinueUI1) and theme (Theme1)
    // there are; level mode with endless allowed; prices and gifts in diamonds; one local song more
    // for a video; no latency fix; no difficulty override; friends asked at login; no sale tag.
    // Values are numbers; a bool is 0 or 1 (DevInfo flips Enable_NewArt in place).
    public Dictionary<Key, object> RemoteDict = new Dictionary<Key, object>
    {
        { Key.Ad_DelayBeforeFirstFS, 30 }, { Key.Ad_DelayBetweenFS, 60 }, { Key.Ad_DelayBetweenRVAndFS, 30 },
        { Key.Continue_UI_Style, 0 }, { Key.Diamond_LOGIN_1ST, 20 }, { Key.Diamond_Video_1st, 20 },
        { Key.Difficulty_ForceUpdate, 0 }, { Key.Enable_Endless, 1 }, { Key.Enable_NewArt, 0 },
        { Key.Enable_SaleOffIAP, 0 }, { Key.FixLatency, 0f }, { Key.Force_Theme, 1 },
        { Key.FriendPermission, 1 }, { Key.Level_Enable, 1 }, { Key.Price_Ball, 50 },
        { Key.Price_Upload_Song, 30 }, { Key.Video_LocalSong, 1 }
    };

    [HideInInspector]
    public bool isLoaded;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void EndLoad()
    {
        isLoaded = true;
    }

    public static bool GetBool(Key key)
    {
        return GetFloat(key) != 0;
    }

    public static int GetInt(Key key)
    {
        return Convert.ToInt32(instance.RemoteDict[key]);
    }

    public static float GetFloat(Key key)
    {
        return Convert.ToSingle(instance.RemoteDict[key]);
    }
}
