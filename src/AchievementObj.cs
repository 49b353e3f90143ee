/*
 * Works out each achievement's status from how many balls, themes or songs are open, and caches
 * that status in PlayerPrefs. UpdateStatus first reads the stored status and stops there if the
 * reward was received. Otherwise it recounts through CoreData and RemoteFilesData and compares the
 * count with target, or with the full total when target is 0. CheckTypes reruns UpdateStatus with
 * saving on for every list entry whose type is in the given array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An achievement of CoreData.achievementList: unlocked once target balls, songs or themes are open
/// (target 0: all of them). The status is kept in PlayerPrefs under PRE_STATUS + type; a received
/// reward stays received.
/// </summary>
[Serializable]
public class AchievementObj
{
    public const string PRE_STATUS = "achievement_";

    public AchievementType type;
    public int target;
    public AchievementStatus status;

    public void UpdateStatus(bool save)
    {
        // The key is the prefix plus the enum name, for example "achievement_UNLOCK_BALL_5";
        // renaming an enum member orphans its stored status.
        string key = PRE_STATUS + type.ToString();
        status = (AchievementStatus)PlayerPrefs.GetInt(key, (int)AchievementStatus.LOCK);
        if (status == AchievementStatus.RECEIVED)
        {
            return;
        }

        // open counts what the player has unlocked; all is the size of the whole set, used only
        // when target is 0.
        int open = 0;
        int all;
        switch (type)
        {
            case AchievementType.UNLOCK_BALL_5:
            case AchievementType.UNLOCK_BALL_ALL:
                // The number of balls is the length of ballGradient, so the eight gradients made
                // in Scenes.Init mean ball indices 0 to 7 are checked.
                all = CoreData.instance.ballGradient.Length;
                for (int i = 0; i < all; i++)
                {
                    if (CoreData.IsOpenBall(i))
                    {
                        open++;
                    }
                }
                break;
            case AchievementType.UNLOCK_THEME_2:
            case AchievementType.UNLOCK_THEME_ALL:
                // The themes there are: theme 0, always open, and those of the song list's songs.
                HashSet<int> themes = new HashSet<int> { 0 };
                foreach (Item song in RemoteFilesData.instance.songList.Values)
                {
                    themes.Add(song.theme);
                }
                foreach (int theme in themes)
                {
                    if (CoreData.IsOpenTheme(theme))
                    {
                        open++;
                    }
                }
                all = themes.Count;
                break;
            // Every type not named above lands here, which covers the three UNLOCK_SONG types.
            default:
                open = CoreData.SongUnlockCount();
                all = RemoteFilesData.instance.songList.Count;
                break;
        }

        // Example: UNLOCK_BALL_5 with 5 of 8 balls open gives 5 >= 5, so UNLOCK; UNLOCK_BALL_ALL
        // (target 0) needs all 8. A status that is not RECEIVED is recomputed every time, so
        // UNLOCK can fall back to LOCK if the count drops.
        status = open >= (target > 0 ? target : all) ? AchievementStatus.UNLOCK : AchievementStatus.LOCK;
        // With save false the status changes only in memory and the stored value stays as it was.
        if (save)
        {
            PlayerPrefs.SetInt(key, (int)status);
        }
    }

    public static void CheckTypes(AchievementType[] types)
    {
        foreach (AchievementObj achievement in CoreData.instance.achievementList)
        {
            // The loop runs over achievements, not over types, so a type listed twice still
            // updates its entry once.
            if (Array.IndexOf(types, achievement.type) >= 0)
            {
                achievement.UpdateStatus(true);
            }
        }
    }
}
