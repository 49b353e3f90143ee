/*
 * Holds one player's profile, per-board scores and ranks, and mirrors them to the Firebase
 * database under Users, LeaderBoards and Links. An entry is built from a leaderboard row, from a
 * signed-in Firebase user plus a Facebook id, or from a full Users node through Bind.
 * SaveProfiles, SaveScores and Backup each send one multi-path update through FirebaseSDK. Backup
 * also packs local PlayerPrefs progress into JSON, which RestoreGameData later writes back. Delete
 * removes the player's nodes.
 */
using System;
using System.Collections.Generic;

using Firebase.Auth;
using Firebase.Database;

using UnityEngine;

public class UserEntry
{
    public string auId;
    public string fbId;
    public string name;
    public string photoUrl;
    public string gameData;

    /// <summary>
    /// Keyed by board id, including "Total"; GetMyRank treats a rank of 0 as not yet known.
    /// </summary>
    public Dictionary<string, int> scores = new Dictionary<string, int>();
    public Dictionary<string, long> ranks = new Dictionary<string, long>();

    public string createdDate;
    public string lastDate;
    public int level;
    public string lang;
    public string version;

    private static Dictionary<string, int> hm = null;

    public UserEntry ()
    {

    }

    /// <summary>
    /// Reads a leaderboard row, whose key is the user id and whose value is the score.
    /// </summary>
    public UserEntry (DataSnapshot snapshot, string boardid, long rank)
    {
        scores = new Dictionary<string, int>();
        ranks = new Dictionary<string, long>();

        try
        {
            // Fields are set in order, so a value that fails int.Parse leaves auId and the rank
            // set but no score; the error is only logged.
            auId = snapshot.Key;

            ranks[boardid] = rank;
            scores[boardid] = int.Parse(snapshot.Value.ToString());
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    
    public UserEntry (FirebaseUser user, string fbId)
    {
        auId = user.UserId;
        this.fbId = fbId;
        name = user.DisplayName;
        // The large picture address is built from fbId and pushed to the leaderboard panel when
        // one exists.
        photoUrl = "https://graph.facebook.com/" + fbId + "/picture?type=large";

        if (LeaderBoardUI.instance != null)
        {
            LeaderBoardUI.instance.SetProfilePhoto(photoUrl);
        }
    }

    public UserEntry (DataSnapshot snapshot)
    {
        Bind(snapshot);
    }

    public void Bind (DataSnapshot snapshot)
    {
        // A node with no value leaves the entry untouched, and a missing child keeps the field's
        // earlier value, so Bind can refresh an entry in place.
        if (snapshot.Value != null)
        {
            auId = snapshot.Key;

            if (snapshot.Child("fbId").Value != null)
            {
                fbId = snapshot.Child("fbId").Value.ToString();
                photoUrl = "https://graph.facebook.com/" + fbId + "/picture?type=normal";
            }

            if (snapshot.Child("name").Value != null)
            {
                name = snapshot.Child("name").Value.ToString();
            }

            if (snapshot.Child("score").Value != null)
            {
                // Nested nodes arrive as string-keyed dictionaries. This local shadows the field,
                // and entries whose value is not an integer are skipped.
                Dictionary<string, object> scores = (Dictionary<string, object>) snapshot.Child("score").Value;

                foreach (KeyValuePair<string, object> pair in scores)
                {
                    try
                    {
                        this.scores[pair.Key] = int.Parse(pair.Value.ToString());
                    }
                    catch
                    {

                    }
                }
            }

            if (snapshot.Child("gameData").Value != null)
            {
                gameData = snapshot.Child("gameData").Value.ToString();
            }

            if (snapshot.Child("lastDate").Value != null)
            {
                lastDate = snapshot.Child("lastDate").Value.ToString();
            }

            if (snapshot.Child("createdDate").Value != null)
            {
                createdDate = snapshot.Child("createdDate").Value.ToString();
            }

            if (snapshot.Child("lang").Value != null)
            {
                lang = snapshot.Child("lang").Value.ToString();
            }

            if (snapshot.Child("level").Value != null)
            {
                // A level that is not an integer keeps the previous level.
                try
                {
                    level = int.Parse(snapshot.Child("level").Value.ToString());
                }
                catch
                {

                }
            }

            if (snapshot.Child("version").Value != null)
            {
                version = snapshot.Child("version").Value.ToString();
            }
        }
    }

    public void SaveProfiles ()
    {
        // Without a user id nothing is written, since every path is built from it.
        if (auId != null)
        {
            Dictionary<string, object> updates = new Dictionary<string, object>();
            string uData = "/Users/" + auId;

            updates[uData + "/name"] = name;

            if (fbId != null)
            {
                updates[uData + "/fbId"] = fbId;
                // Links maps the Facebook id back to the user id.
                updates["/Links/" + fbId] = auId;
            }

            if (scores != null)
            {
                Dictionary<string, object> scores = new Dictionary<string, object>();

                foreach (KeyValuePair<string, int> pair in this.scores)
                {
                    scores[pair.Key] = pair.Value;

                    // Each score goes both to the user's score node and to that board's row for
                    // this user, so the two match after the update.
                    updates["/LeaderBoards/" + pair.Key + "/" + auId] = pair.Value;
                }

                updates[uData + "/score"] = scores;
            }

            FirebaseSDK.instance.UpdateValues(updates);
        }
    }

    public void SaveScores (string boardId, int score, int total)
    {
        // The local scores change first. Then both boards and the level are sent in one update,
        // and the ranks for the board and for Total are refreshed.
        scores[boardId] = score;
        scores["Total"] = total;

        Dictionary<string, object> updates = new Dictionary<string, object>();

        updates["/LeaderBoards/" + boardId + "/" + auId] = score;
        updates["/LeaderBoards/Total/" + auId] = total;

        updates["/Users/" + auId + "/score/" + boardId] = score;
        updates["/Users/" + auId + "/score/Total"] = total;

        updates["/Users/" + auId + "/level"] = CoreData.GetGameLevel();

        FirebaseSDK.instance.UpdateValues(updates);

        SetMyRank(boardId);
        SetMyRank("Total");
    }

    public void Backup()
    {
        Dictionary<string, object> updates = new Dictionary<string, object>();

        updates["/Users/" + auId + "/gameData"] = GetGameData();
        updates["/Users/" + auId + "/lang"] = Configuration.GetLanguageID();
        updates["/Users/" + auId + "/level"] = CoreData.GetGameLevel();
        // Local time, formatted to the second.
        updates["/Users/" + auId + "/lastDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        updates["/Users/" + auId + "/version"] = Application.version;

        // createdDate is sent with the first backup only and then cleared, so later backups leave
        // the stored value alone.
        if (createdDate != null)
        {
            updates["/Users/" + auId + "/createdDate"] = createdDate;
            createdDate = null;
        }

        FirebaseSDK.instance.UpdateValues(updates);
    }

    public long GetMyRank (string boardID)
    {
        // A missing or zero rank triggers a refresh through CoreUser; the value returned is
        // whatever ranks holds right after that call, or 0.
        if (!ranks.ContainsKey(boardID) || ranks[boardID] == 0)
        {
            SetMyRank(boardID);
        }

        if (ranks.ContainsKey(boardID))
        {
            return ranks[boardID];
        }

        return 0;
    }

    public void SetMyRank (string boardID)
    {
        CoreUser.instance.GetFriendList(boardID);
    }

    string GetGameData ()
    {
        // A snapshot of local progress; missing PlayerPrefs keys come out as 0 or an empty string.
        Dictionary<string, object> gameData = new Dictionary<string, object>();

        gameData["noads"] = PlayerPrefs.GetInt("noads");
        gameData["bonus_fb_login"] = PlayerPrefs.GetInt("bonus_fb_login");
        gameData["bonus_sharing"] = PlayerPrefs.GetInt("bonus_sharing");
        gameData["diamonds"] = CoreData.instance.GetDiamonds();
        gameData["themes"] = PlayerPrefs.GetString("themes");
        gameData["selected_theme"] = PlayerPrefs.GetInt("selected_theme");
        gameData["balls"] = PlayerPrefs.GetString("balls");
        gameData["selected_ball"] = PlayerPrefs.GetInt("selected_ball");
        gameData["RateLater"] = PlayerPrefs.GetInt("RateLater", 0);

        gameData["dailygift_number"] = PlayerPrefs.GetInt("dailygift_number");
        gameData["dailygift_date"] = PlayerPrefs.GetString("dailygift_date");

        gameData["retry"] = PlayerPrefs.GetInt("retry");
        gameData["revive"] = PlayerPrefs.GetInt("revive");
        gameData["istop1"] = PlayerPrefs.GetInt("istop1");
        gameData["perfect_count"] = PlayerPrefs.GetInt("perfect_count");
        
        foreach (Item item in RemoteFilesData.instance.songList.Values)
        {
            // Only songs whose type is OPEN are stored.
            if (CoreData.GetSongType(item.path, item.type) == SONGTYPE.OPEN)
            {
                gameData["beststars" + item.path] = PlayerPrefs.GetInt("beststars" + item.path);

                // The unlock state of a song is kept only when that song has no score; a scored
                // song is unlocked from its score on restore. In level mode the only score is
                // Total, so every song's unlock state is kept.
                if (!scores.ContainsKey(Util.SongToBoardId(item.path)) || RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
                {
                    gameData[item.path] = PlayerPrefs.GetString(item.path);
                }
            }
        }

        foreach (AchievementObj obj in CoreData.instance.achievementList)
        {
            // Only received achievements are kept; restore deletes every achievement status key
            // before applying the backup.
            if (obj.status == AchievementStatus.RECEIVED)
            {
                gameData[AchievementObj.PRE_STATUS + obj.type.ToString()] = PlayerPrefs.GetInt(AchievementObj.PRE_STATUS + obj.type.ToString(), 0);
            }
        }

        return Facebook.Unity.Utilities.ToJson(gameData);
    }

    public void RestoreGameData ()
    {
        try
        {
            if (gameData != null)
            {
                // Order matters: keys are cleared before the backup is applied, so anything
                // missing from the backup stays cleared.
                object obj = Facebook.MiniJSON.Json.Deserialize(gameData);

                if (obj != null)
                {
                    // The unlock count starts over, and the level only rises: a saved level of 5
                    // against a local 7 keeps 7.
                    PlayerPrefs.SetInt("SongUnlockCount", 0);

                    if (level > 0 && level > CoreData.GetGameLevel())
                    {
                        PlayerPrefs.SetInt("GameLevel", level);
                    }

                    if (scores != null)
                    {
                        // Every per-song key is wiped, then each scored board is turned back into
                        // a best score and an OPEN unlock; later backup entries may overwrite
                        // these.
                        foreach (Item item in RemoteFilesData.instance.songList.Values)
                        {
                            PlayerPrefs.DeleteKey("bestscore" + item.path);
                            PlayerPrefs.DeleteKey("beststars" + item.path);
                            PlayerPrefs.DeleteKey(item.path);
                        }

                        foreach (KeyValuePair<string, int> score in scores)
                        {
                            PlayerPrefs.SetInt("bestscore" + Util.BoardToSongId(score.Key), score.Value);
                            PlayerPrefs.SetString(Util.BoardToSongId(score.Key), SONGTYPE.OPEN.ToString());
                        }
                    }

                    foreach (AchievementObj achievement in CoreData.instance.achievementList)
                    {
                        PlayerPrefs.DeleteKey(AchievementObj.PRE_STATUS + achievement.type.ToString());
                    }

                    // A backup whose top level is not a JSON object throws here and is caught
                    // below, after the deletions above have already run.
                    Dictionary<string, object> backupGameData = (Dictionary<string, object>) obj;

                    foreach (KeyValuePair<string, object> pair in backupGameData)
                    {
                        switch (pair.Key)
                        {
                            case "diamonds":
                                int diamonds = 0;
                                if (int.TryParse(pair.Value.ToString(), out diamonds))
                                {
                                    CoreData.instance.SetDiamonds(diamonds);
                                }

                                break;
                            case "noads":
                            case "bonus_fb_login":
                            case "bonus_sharing":
                            case "selected_theme":
                            case "selected_ball":
                            case "dailygift_number":
                            case "RateLater":
                            case "retry":
                            case "revive":
                            case "istop1":
                            case "perfect_count":
                                DataUpdate_Int(pair);
                                break;
                            // Strings such as themes, balls, dailygift_date and song unlock states
                            // fall through to here and are stored as text.
                            default:
                                if (pair.Key.Contains("beststars") || pair.Key.Contains("bestscore") || pair.Key.Contains(AchievementObj.PRE_STATUS))
                                {
                                    DataUpdate_Int(pair);
                                }
                                else
                                {
                                    PlayerPrefs.SetString(pair.Key, pair.Value.ToString());
                                }
                                break;
                        }
                    }
                }

                // Runs whenever gameData is present, even when it did not parse to an object.
                CoreData.instance.UpdateAchievement();
                PlayerPrefs.Save();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("RestoreGameData Error:" + e.ToString());
        }
    }

    void DataUpdate_Int(KeyValuePair<string, object> pair)
    {
        int value = 0;

        // The value goes through ToString, so any numeric type the JSON parser returns is accepted
        // when its text is an integer; anything else leaves the key unchanged.
        if (int.TryParse(pair.Value.ToString(), out value))
        {
            PlayerPrefs.SetInt(pair.Key, value);
        }
    }

    public void Delete ()
    {
        if (auId != null)
        {
            string uData = "/Users/" + auId;

            // The removals are not awaited: the user's node, the Total row and each song board's
            // row are each removed with a separate call.
            FirebaseSDK.instance.db.Child(uData).RemoveValueAsync();
            FirebaseSDK.instance.db.Child("/LeaderBoards/Total/" + auId).RemoveValueAsync();

            foreach (Item item in RemoteFilesData.instance.songList.Values)
            {
                FirebaseSDK.instance.db.Child("/LeaderBoards/" + Util.SongToBoardId(item.path) + "/" + auId).RemoveValueAsync();
            }
        }
    }
}
