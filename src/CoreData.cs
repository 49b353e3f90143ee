/*
 * Keeps player progress in PlayerPrefs: diamonds, unlocked balls, themes and songs, best scores,
 * game level and mode, and the current song. Most members are static and read or write PlayerPrefs
 * directly. Unlocks and selections report to AnalyticHelper and trigger AchievementObj checks.
 * Song lookups go through RemoteFilesData.instance. Diamonds are cached in an instance field,
 * loaded in Start and written back on every change.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using ContentReader;
using System;

public class CoreData : MonoBehaviour
{
	public static CoreData instance = null;
	public Gradient[] ballGradient;
	public List<AchievementObj> achievementList;
	/// <summary>
	/// Used as the default balance when no "diamonds" key is stored.
	/// </summary>
	int diamonds = 15;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != null) {
			Destroy(this.gameObject);
		}
		RemoveOne ();
	}

	void RemoveOne()
	{
		// Drops the first achievement entry on every Awake, so the list must hold at least one
		// item when Awake runs.
		this.achievementList.RemoveAt (0);
	}

	void Start()
	{
		// A fresh install keeps the field's starting diamonds.
		diamonds = PlayerPrefs.GetInt("diamonds", diamonds);
		// Achievement statuses are refreshed each time the remote song list finishes loading.
		RemoteFilesData.instance.onSongListLoaded += new RemoteFilesData.SongListLoadedHandler(UpdateAchievement);
	}

	public void UpdateAchievement()
	{
		for (int i = 0; i < instance.achievementList.Count; i++) {
			instance.achievementList [i].UpdateStatus (true);
		}
	}

	public Item GetCurrentSong()
	{
		// Local songs are checked first. An ID unknown to the remote list falls back to the first
		// OPEN song in enumeration order. If no song is OPEN, the final lookup still uses the
		// unknown ID.
		string songid = PlayerPrefs.GetString("current_song", null);
		if (RemoteFilesData.instance.localSongList.ContainsKey(songid)) {
			return RemoteFilesData.instance.localSongList [songid];
		}

		if (!RemoteFilesData.instance.songList.ContainsKey (songid)) {
			foreach (Item song in RemoteFilesData.instance.songList.Values)
			{
				if (song.type == SONGTYPE.OPEN.ToString ()) {
					return song;
				}
			}
		}
		return RemoteFilesData.instance.songList [songid];
	}

	public static Item GetAchivementSong(int level)
	{
		foreach (Item song in RemoteFilesData.instance.songList.Values)
		{
			// Returns the first remote song that unlocks at this level and is still locked, or
			// null when there is none.
			if (level == song.unlockLevel && GetSongType (song.path, song.type) == SONGTYPE.LOCK) {
				return song;
			}
		}
		return null;
	}

	public static void SetCurrentSong(string id)
	{
		PlayerPrefs.SetString("current_song", id);
	}

	public static int GetBestScore(string id = "Total")
	{
		// With levels enabled, every ID shares the single "Total" score.
		if (RemoteCfg.GetBool (RemoteCfg.Key.Level_Enable)) {
			return PlayerPrefs.GetInt ("bestscoreTotal", 0);
		}
		return PlayerPrefs.GetInt("bestscore" + id, 0);
	}

	public static int GetSongVersion(string id)
	{
		return PlayerPrefs.GetInt("v" + id, 0);
	}

	public static void SetSongVersion(string id, int version)
	{
		PlayerPrefs.SetInt ("v" + id, version);
	}

	public static void SetBestStars(int stars, string id)
	{
		PlayerPrefs.SetInt("beststars" + id, stars);
	}

	public static int GetBestStars(string id)
	{
		return PlayerPrefs.GetInt("beststars" + id, 0);
	}

	public static void SetBestScore(int score, string songid)
	{
		if (RemoteCfg.GetBool (RemoteCfg.Key.Level_Enable)) {
			songid = "Total";
		}
		int bestscore = GetBestScore (songid);
		// A lower score is ignored, while an equal one is rewritten.
		if (bestscore > score) {
			return;
		}

		if (!RemoteFilesData.instance.IsLocalSong (songid) && !RemoteCfg.GetBool (RemoteCfg.Key.Level_Enable)) {
			int total = GetBestScore ("Total");
			// A stored total of 0 is treated as never computed and rebuilt by summing per-song
			// bests. The delta is then applied: a total of 500, an old best of 120 and a new score
			// of 200 give 580.
			if (total == 0) {
				foreach (string id in RemoteFilesData.instance.songList.Keys) {
					total = total + GetBestScore (id);
				}
			}
			total = total + score - GetBestScore (songid);
			PlayerPrefs.SetInt ("bestscoreTotal", total);
		}

		PlayerPrefs.SetInt ("bestscore" + songid, score);
	}

	public int GetDiamonds()
	{
		return diamonds;
	}

	public void IncreaseDiamonds(int change)
	{
		// A negative change spends diamonds; no lower bound is checked.
		diamonds = diamonds + change;
		PlayerPrefs.SetInt ("diamonds", diamonds);
	}

	public void SetDiamonds(int amount)
	{
		diamonds = amount;
		PlayerPrefs.SetInt ("diamonds", amount);
	}
	//BALL
	public static bool IsOpenBall(int id)
	{
		// Ball 0 is always open. Other IDs are stored with commas on both sides, as in ",3,,7,",
		// so searching for ",3," cannot match 13.
		if (id == 0) {
			return true;
		}
		else if (PlayerPrefs.GetString ("balls", string.Empty).Contains ("," + id.ToString () + ",")) {
			return true;
		}
		return false;
	}

	public static void SetOpenBall(int id, bool achievement = true)
	{
		if(!IsOpenBall(id))
		{
			// Unlocking logs a purchase at the configured ball price, appends the ID, checks ball
			// achievements and selects the new ball. An already-open ball changes nothing.
			AnalyticHelper.Item_Buy (Buy_Type.BALL,id.ToString(), RemoteCfg.GetInt(RemoteCfg.Key.Price_Ball));
			PlayerPrefs.SetString("balls", PlayerPrefs.GetString("balls", string.Empty) + "," + id.ToString() + ",");

			if (achievement) {
				AchievementObj.CheckTypes (new AchievementType[]{AchievementType.UNLOCK_BALL_5,AchievementType.UNLOCK_BALL_ALL});
			}
			SetSelectedBall(id);
		}
	}

	public static int GetSelectedBall()
	{
		return PlayerPrefs.GetInt("selected_ball", 0);
	}

	public static void SetSelectedBall(int id)
	{
		if (GetSelectedBall () != id) {
			// Analytics receives the ID plus one, and only an actual change is logged and stored.
			AnalyticHelper.ChangeBall (id + 1);
			AnalyticHelper.Item_Usage (Buy_Type.BALL, id.ToString ());
			PlayerPrefs.SetInt("selected_ball", id);
		}
	}
	//THEME
	public static bool IsOpenTheme(int id)
	{
		if (id == 0) {
			return true;
		}
		else if (PlayerPrefs.GetString ("themes", string.Empty).Contains ("," + id.ToString () + ",")) {
			return true;
		}
		return false;
	}

	public static void SetOpenTheme(int id, bool achievement = true)
	{
		if(!IsOpenTheme(id))
		{
			// Uses the same comma-wrapped scheme as balls, but without a purchase log or automatic
			// selection.
			PlayerPrefs.SetString("themes", PlayerPrefs.GetString("themes", string.Empty) + "," + id.ToString() + ",");
			if (achievement) {
				AchievementObj.CheckTypes (new AchievementType[]{AchievementType.UNLOCK_THEME_2,AchievementType.UNLOCK_THEME_ALL});
			}
		}
	}
	public static int GetSelectedTheme(string songID)
	{
		// A positive Force_Theme overrides each song's own theme.
		return RemoteCfg.GetInt (RemoteCfg.Key.Force_Theme) > 0 ? RemoteCfg.GetInt (RemoteCfg.Key.Force_Theme) : RemoteFilesData.instance.songList[songID].theme;
	}

	//SONG
	public static void SetOpenSong(string id, bool achievement = true)
	{
		// Unlock state is stored under the song ID itself as "OPEN". LOCK songs are logged at
		// their diamond price and others at 0. SongUnlockCount runs before the increment, so the
		// count is initialised first.
		if(PlayerPrefs.GetString(id) != SONGTYPE.OPEN.ToString())
		{
			Item song = RemoteFilesData.instance.songList [id];
			if (song.type == SONGTYPE.LOCK.ToString ()) {
				AnalyticHelper.Item_Buy (Buy_Type.SONG, song.name, song.diamonds);
			} else {
				AnalyticHelper.Item_Buy (Buy_Type.SONG, song.name, 0);
			}
			PlayerPrefs.SetString(id, SONGTYPE.OPEN.ToString());
			PlayerPrefs.SetInt ("SongUnlockCount", SongUnlockCount () + 1);

			if (achievement) {
				AchievementObj.CheckTypes (new AchievementType[]{AchievementType.UNLOCK_SONG_5,AchievementType.UNLOCK_SONG_10, AchievementType.UNLOCK_SONG_ALL});
			}
		}
	}

	public static SONGTYPE GetSongType(string id, string def)
	{
		// A stored type overrides def, and an empty stored value counts as absent. Enum.Parse
		// throws when the text is not a SONGTYPE name.
		string type = PlayerPrefs.GetString (id, def);
		if (type == string.Empty) {
			type = def;
		}
		return (SONGTYPE)Enum.Parse (typeof(SONGTYPE), type);
	}

	public static int SongUnlockCount()
	{
		int count = PlayerPrefs.GetInt ("SongUnlockCount", 0);

		// Zero is treated as not yet computed, so a true count of 0 is recounted from the open
		// songs on every call.
		if (count == 0) {
			foreach (Item song in RemoteFilesData.instance.songList.Values)
			{
				if (GetSongType (song.path, song.type) == SONGTYPE.OPEN) {
					count++;
				}
			}

			PlayerPrefs.SetInt ("SongUnlockCount", count);
		}

		return count;
	}

	// GAME MODE

	public static int GetGameLevel()
	{
		return PlayerPrefs.GetInt ("GameLevel", 1);
	}

	public static int GetGameRuleLevel()
	{
		// Returns how far the level is past the last config index. With 11 configs, max is 10, so
		// level 13 yields 3 and level 10 yields 0.
		int level = GetGameLevel ();
		int max = GAME_CONFIG.config.Count - 1;
		if (level > max) {
			level = level - max;
		} else {
			level = 0;
		}
		return level;
	}

	public static void IncreaseGameLevel()
	{
		SetGameLevel (GetGameLevel () + 1);
		if (GameController.c != null) {
			SetBestScore (GameController.c.GetScore (), null);
		}
		AnalyticHelper.LevelUp ();
	}

	public static void SetGameLevel(int level)
	{
		PlayerPrefs.SetInt ("GameLevel", level);
	}

	public static void SwitchGameMode()
	{
		// GameMode 0 means level mode and 1 means endless. When Enable_Endless is off, IsLevelMode
		// stays true whatever is stored.
		if (IsLevelMode ()) {
			PlayerPrefs.SetInt ("GameMode", 1);
		} else {
			PlayerPrefs.SetInt ("GameMode", 0);
		}
	}

	public static bool IsLevelMode()
	{
		return PlayerPrefs.GetInt ("GameMode", 0) == 0 || !RemoteCfg.GetBool (RemoteCfg.Key.Enable_Endless);
	}
}
