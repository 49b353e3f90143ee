/*
 * Sends game events to AppsFlyer. Start initialises the SDK with appsFlyerKey. The static methods
 * all go through Track, which uses the KEY member's name as the event name along with a string
 * dictionary: empty for ad and banner events, the current game level for level_up, and the song's
 * name for song_play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts AppsFlyer (install attribution) and sends it the ad, level and song events.
/// </summary>
public class AppsFlyerInit : MonoBehaviour
{
    public enum KEY { ad_reward, ad_reward_end, ad_ins, ad_ins_end, banner_ad_click, level_up, song_play }

    public string appsFlyerKey;

    void Start()
    {
        AppsFlyer.init(appsFlyerKey);
    }

    public static void TrackAd(KEY key)
    {
        Track(key, new Dictionary<string, string>());
    }

    public static void TrackAdBanner(KEY key)
    {
        TrackAd(key);
    }

    public static void TrackLvl()
    {
        Track(KEY.level_up, new Dictionary<string, string> { { "level", CoreData.GetGameLevel().ToString() } });
    }

    public static void TrackSong(Item song)
    {
        Track(KEY.song_play, new Dictionary<string, string> { { "name", song.name } });
    }

    static void Track(KEY key, Dictionary<string, string> values)
    {
        AppsFlyer.trackRichEvent(key.ToString(), values);
    }
}
