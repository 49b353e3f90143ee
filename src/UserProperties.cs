/*
 * Counters live in memory, one int per name, until Save writes them all back. Load must build the
 * object: Add reads the existing entry before adding to it, and Load is what creates an entry for
 * every name. Each Update_ method except two adds its amount to the loaded value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's counters for analytics (time played, ads, songs, level, diamonds owned, purchases),
/// kept in PlayerPrefs under "up_" + name; Save writes them.
/// </summary>
public class UserProperties
{
    /// <summary>
    /// Every counter name. Load creates an entry for each one, and Add uses these same strings, so
    /// a new counter needs its name here first.
    /// </summary>
    static string[] names =
    {
        "total_time", "videoads_click", "videoads_show", "videoads_finish", "fullads_click", "fullads_show",
        "fullads_finish", "bannerads_show", "bannerads_click", "lvl", "cown", "song_buy", "song_start",
        "song_end", "iapltv"
    };

    Dictionary<string, int> values = new Dictionary<string, int>();

    public static UserProperties Load()
    {
        UserProperties properties = new UserProperties();
        foreach (string name in names)
        {
            // A key that was never saved reads as 0, so a first run starts every counter at zero.
            properties.values[name] = PlayerPrefs.GetInt("up_" + name, 0);
        }
        return properties;
    }

    public void Save()
    {
        foreach (KeyValuePair<string, int> pair in values)
        {
            PlayerPrefs.SetInt("up_" + pair.Key, pair.Value);
        }
    }

    void Add(string name, int amount)
    {
        // For example, total_time loaded as 120 and then Update_total_time(30) gives 150, which
        // Save stores under up_total_time.
        values[name] += amount;
    }

    public void Update_total_time(int seconds)
    {
        Add("total_time", seconds);
    }

    public void Update_videoads_click(int count)
    {
        Add("videoads_click", count);
    }

    public void Update_videoads_show(int count)
    {
        Add("videoads_show", count);
    }

    public void Update_videoads_finish(int count)
    {
        Add("videoads_finish", count);
    }

    public void Update_fullads_click(int count)
    {
        Add("fullads_click", count);
    }

    public void Update_fullads_show(int count)
    {
        Add("fullads_show", count);
    }

    public void Update_fullads_finish(int count)
    {
        Add("fullads_finish", count);
    }

    public void Update_bannerads_show(int count)
    {
        Add("bannerads_show", count);
    }

    public void Update_bannerads_click(int count)
    {
        Add("bannerads_click", count);
    }

    public void Update_song_start(int count)
    {
        Add("song_start", count);
    }

    public void Update_song_end(int count)
    {
        Add("song_end", count);
    }

    public void Update_iapltv(int count)
    {
        Add("iapltv", count);
    }

    public void Update_song_buy()
    {
        // Each call counts exactly one song bought.
        Add("song_buy", 1);
    }

    // The level and the diamonds owned are the current values, not counts.
    public void Update_lvl()
    {
        values["lvl"] = CoreData.GetGameLevel();
    }

    public void Update_cown()
    {
        values["cown"] = CoreData.instance.GetDiamonds();
    }
}
