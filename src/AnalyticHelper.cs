/*
 * Collects gameplay, ad, purchase and screen events as string-keyed parameter dictionaries and
 * sends them to Firebase Analytics in batches. Each public helper builds a dictionary with
 * GetDefaultParam, adds its own fields and passes it to LogEvent. LogEvent converts the values to
 * Firebase Parameters and appends them to the static queueData, which is flushed once it holds
 * more than 20 entries. A single persistent instance, set in Awake, holds the current screen and
 * popup used for the location field. That instance also keeps session and total-time bookkeeping,
 * driven by OnApplicationPause. Helpers that touch instance or userProperties assume Awake has
 * already run.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using Firebase;
using System;

public enum Buy_Type
{ SONG,  BALL }

public enum Income_Type
{ NONE, GIFT, LEVELUP, RANK, SPIN_WHEEL, ACHIEVEMENT, DAILY_REWARD, IAP, VIDEO }

public enum Click_Show
{click, show, finish} //BUTTON EVENT. CLICK SHOW
public class AnalyticHelper : MonoBehaviour {

	/// <summary>
	/// Session counter persisted under "Session_ID"; GameLoaded reloads it and IncreaseSession
	/// advances it.
	/// </summary>
	public int sessionID{get; private set;}
	public static AnalyticHelper instance;
	[HideInInspector]
	public int sessionDuration;
	/// <summary>
	/// Set on every resume; the next pause measures foreground time from here.
	/// </summary>
	public DateTime startActiveTime;
	/// <summary>
	/// Time of the last pause, which a resume compares against sessionTimeMinutes.
	/// </summary>
	public DateTime lastActiveTime;
	/// <summary>
	/// Start of the current total-time interval; each pause and resume restarts it.
	/// </summary>
	private DateTime lastTotalTime;
	public static UserProperties userProperties;
	private LOCATION_NAME current_location;
	private LOCATION_NAME current_popup;
	/// <summary>
	/// Background gap, in minutes, after which a resume counts as a new session. With 30, returning
	/// after 31 minutes increments sessionID, while returning after 20 does not.
	/// </summary>
	public float sessionTimeMinutes = 30;
	/// <summary>
	/// Events waiting to be sent, as name and parameter pairs; LogEvent appends to and flushes this
	/// list.
	/// </summary>
	public static List<KeyValuePair<string,Parameter[] > > queueData = new List<KeyValuePair<string,Parameter[]>>();
	public static List<KeyValuePair<string,string > > queueUserData = new List<KeyValuePair<string,string>>();

	void Awake()
	{
		// The first instance survives scene loads and any later copy destroys itself, so the
		// static instance keeps pointing at the first one.
		if (instance == null) {
			instance = this;
			lastActiveTime = DateTime.Now;
			lastTotalTime = DateTime.Now;
			userProperties = UserProperties.Load ();
			DontDestroyOnLoad(gameObject);
		} else if (instance != null) {
			Destroy(gameObject);
		}
	}
    //INITIALIZE ANALYTICS SESSION
    public void GameLoaded(bool isFirstGame = false)
    {
        // The stored ID is incremented right away, so the very first launch becomes session 1.
        sessionID = PlayerPrefs.GetInt("Session_ID", 0);
        IncreaseSession();
    }
    public void IncreasePlayDuration(int amount)
    {
    }
    //**UPDATE SESSION DURATION AND ID
    private void IncreaseSession()
    {
        sessionDuration = 0;
        sessionID++;
        PlayerPrefs.SetInt("Session_ID", sessionID);
        // Session 1 does not call Start_Session; only later sessions do.
        if (sessionID > 1)
            Start_Session();
    }

	//CURRENTLOCATION FOR ACTIVITIES
	public string GetCurrentLocation()
	{
		// An open popup takes precedence over the screen beneath it; POPUP_CLOSE means no popup is
		// open.
		if (current_popup == LOCATION_NAME.POPUP_CLOSE) {
			return current_location.ToString ();
		} else {
			return current_popup.ToString ();
		}
	}
	public void SetCurrentLocation(LOCATION_NAME location, bool isPopup = false)
	{
		// A popup only replaces the popup slot. A screen change also clears the popup, so later
		// events report the new screen.
		if (isPopup)
		{
			current_popup = location;
		} else
		{
			current_location = location;
			current_popup = LOCATION_NAME.POPUP_CLOSE;
		}
		// Closing a popup logs no screen_view, while opening a popup or changing screen logs one
		// through Screen.
		if (location != LOCATION_NAME.POPUP_CLOSE) // HANDLE CASE WHEN CLOSE POPUP
		{
			Screen(location);
		} 
	}

	public void TotalTimePause()
	{
		// Adds whole elapsed seconds to the total-time counter, so 95.7 s adds 95. Ad show calls
		// this and ad finish calls TotalTimeResume, which keeps ad playback out of the total.
		userProperties.Update_total_time((int)(System.DateTime.Now - lastTotalTime).TotalSeconds);
		lastTotalTime = System.DateTime.Now;
	}

	public void TotalTimeResume()
	{
		// Restarts the interval without adding anything, which discards the time since the last
		// pause.
		lastTotalTime = System.DateTime.Now;
	}

	private void OnApplicationPause(bool pauseStatus)
	{

		// On pause, adds this foreground stretch to sessionDuration and stores it. It also records
		// the pause time for the session-gap check, closes the total-time interval and saves the
		// user properties.
		if(pauseStatus) //ONPAUSE
		{
			lastActiveTime = System.DateTime.Now;
			sessionDuration += (int)(System.DateTime.Now - startActiveTime).TotalSeconds;
			PlayerPrefs.SetFloat("Session_Duration", sessionDuration);
			TotalTimePause();
			if (userProperties != null)
				userProperties.Save();
		}
		else //ONRESUME
		{
			TotalTimeResume();
			// On resume, a gap longer than sessionTimeMinutes starts a new session. For example, a
			// pause at 10:00 and a resume at 10:45 gives 45 > 30.
			float count = (float)(System.DateTime.Now - lastActiveTime).TotalMinutes;
			if (count > sessionTimeMinutes)
			{
				IncreaseSession();
				lastActiveTime = System.DateTime.Now;
			}
			// Reset on every resume so the next pause counts only this stretch.
			startActiveTime = System.DateTime.Now;
		}
	}
	#region CUSTOM_EVENT
	public static void button_click(FIRE_EVENT type)
	{
		// The location is needed: LogEvent queues a button_click under it.
		Dictionary <string, object> data = GetDefaultParam (true);
		data.Add ("name", type.ToString ());

		LogEvent ("button_click", data);
	}

	public static void PreviewSong_Click(string songName)
	{
		FireEvent (FIRE_EVENT.preview_song, new Dictionary<string, object> () { {AnalyticsParam.ITEM_NAME,songName } });
	}

	public static void ChangeBall(int ballid)
	{
		FireEvent (FIRE_EVENT.change_ball, new Dictionary<string, object> () { {AnalyticsParam.ITEM_ID, ballid} });
	}
	public static void ChangeTheme(int themeid)
	{
		FireEvent (FIRE_EVENT.change_theme, new Dictionary<string, object> () { {AnalyticsParam.ITEM_ID, themeid} });
	}

	public static void DownloadFailed(string downloadUrl, string error, int count)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("url", downloadUrl);
		data.Add ("error", error);
		data.Add ("retry_times", count);

		LogEvent ("download_failed_new", data);
	}

	public static void NeedMore (string type)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("name", type);

		LogEvent ("needmore", data);
	}

	public static void ScreenResult (string type)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("name", type);

		LogEvent ("screen_result", data);
	}

	public static void LocalSongAdd (int type)
	{
		string songStatus = FIRE_EVENT.local_song_unlock.ToString();
		FireEvent (FIRE_EVENT.local_song, new Dictionary<string, object> () { {AnalyticsParam.ITEM_NAME, songStatus } });
	}

	public static void videoads(Click_Show ci, VIDEOREWARD type)
	{
		// The event name comes from the step, such as "videoads_show". Show pauses the total-time
		// clock and finish resumes it. AppsFlyer receives only show and finish, never click.
		Dictionary <string, object> data = GetDefaultParam (true);
		data.Add ("reward", type.ToString ());
		switch (ci) 
		{
		case Click_Show.click:
			userProperties.Update_videoads_click (1);
			break;
		case Click_Show.show:
			instance.TotalTimePause ();
			userProperties.Update_videoads_show (1);
			break;
		case Click_Show.finish:
			instance.TotalTimeResume ();
			userProperties.Update_videoads_finish (1);
			break;
		}
			
		LogEvent ("videoads_"+ci.ToString(), data);
		if (ci != Click_Show.click) {
			AppsFlyerInit.TrackAd (ci == Click_Show.show ? AppsFlyerInit.KEY.ad_reward : AppsFlyerInit.KEY.ad_reward_end);
		}
	}

	public static void fullads(Click_Show ci)
	{
		// Follows the same pattern as videoads, but without a reward field and with the
		// interstitial AppsFlyer keys.
		Dictionary <string, object> data = GetDefaultParam (true);
		switch (ci) 
		{
		case Click_Show.click:
			userProperties.Update_fullads_click (1);
			break;
		case Click_Show.show:
			instance.TotalTimePause ();
			userProperties.Update_fullads_show (1);
			break;
		case Click_Show.finish:
			instance.TotalTimeResume ();
			userProperties.Update_fullads_finish (1);
			break;
		}
		LogEvent ("fullads_"+ci.ToString(), data);
		if (ci != Click_Show.click) {
			AppsFlyerInit.TrackAd (ci == Click_Show.show ? AppsFlyerInit.KEY.ad_ins : AppsFlyerInit.KEY.ad_ins_end);
		}
	}

	public static void bannerads(Click_Show ci)
	{
		// Finish updates no counter here, and only clicks are forwarded to AppsFlyer.
		Dictionary <string, object> data = GetDefaultParam (true);
		switch (ci) 
		{
		case Click_Show.show:			
			userProperties.Update_bannerads_show (1);
			break;
		case Click_Show.click:
			userProperties.Update_bannerads_click (1);
			break;
		}

		LogEvent ("bannerads_"+ci.ToString(), data);
		if (ci == Click_Show.click) {
			AppsFlyerInit.TrackAdBanner (AppsFlyerInit.KEY.banner_ad_click);
		}
	}

	public static void LevelUp()
	{
		// Logs level_up with the current level as a string. In endless mode, when a Spawner
		// exists, it reuses the same dictionary with value set to the int 999 and logs level_up a
		// second time, so the 999 is sent as a numeric parameter. A matching Facebook level event
		// is also logged.
		userProperties.Update_lvl ();
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("value", CoreData.GetGameLevel ().ToString ());

		LogEvent ("level_up", data);
		AppsFlyerInit.TrackLvl ();

		if (Spawner.s != null && !CoreData.IsLevelMode ()) {
			data["value"] = 999;
			LogEvent ("level_up", data);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["fb_level"] = 999;
			Facebook.Unity.FB.LogAppEvent ("fb_mobile_level_achieved", 0, parameters);
		}
	}
    public static void FireString(string data)
    {
        LogEvent(data);
    }
	public static void FireEvent(FIRE_EVENT type, Dictionary<string, object> data = null)
	{
	}

	public static void FireNotifications(string id)
	{
		FireEvent (FIRE_EVENT.noti_open, new Dictionary<string, object> () { {AnalyticsParam.CONTENT,id } });
	}

	public static void FacebookLogin(LOGIN_TYPE type)
	{
		FireEvent (FIRE_EVENT.facebook_login, new Dictionary<string, object> () { { AnalyticsParam.CONTENT, type.ToString() } });
	}

	public static void Rank_View(FIRE_EVENT type, string boardID)
	{
	}
	#endregion
	#region CUSTOM_ACTIVITIES

	//TOTAL CURRENCY - CURRENCY_SOURCE(EXP_UP, REWARD, RANK, SPIN WHEEL, ACHIEVEMENT), CURRENCY_VALUE;
	//TOTAL DIAMONDS SPENT - BUY_ITEM_NAME, CURRENCY_VALUE
	public static void Currency_Income(Income_Type income_type, float income_value)
	{
		userProperties.Update_cown();
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("source", income_type.ToString ());
		// The amount is sent as text, not as a numeric parameter.
		data.Add ("value", income_value.ToString ());

		LogEvent ("currency_income", data);
	}
	public static void Item_Buy(Buy_Type item_type, string item_name, float item_value)
	{
		userProperties.Update_cown();
		if (item_type == Buy_Type.SONG)
		{
			userProperties.Update_song_buy();
		}
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("type", item_type.ToString ());
		data.Add ("name", item_name);
		// The price is negated and sent as text; 50 becomes "-50".
		data.Add ("value", (item_value*-1).ToString ());

		LogEvent ("item_buy", data);
	}
	public static void Item_Usage(Buy_Type item_type, string item_name)
	{
		Dictionary <string, object> data = GetDefaultParam (true);
		// The enum is stored as an object, so LogEvent sends its name through ToString.
		data.Add ("type", item_type);
		data.Add ("name", item_name);

		LogEvent ("item_usage", data);
	}

	public static void Tutorial (string name)
	{
		// The caller's string is the event name, and the empty dictionary produces an event with
		// zero parameters.
		Dictionary <string, object> data = new Dictionary<string, object> ();
		LogEvent (name, data);
	}
	public static void Screen (LOCATION_NAME name)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("name", name.ToString ());
		// Sent as "1" when not in level mode, meaning endless, and "0" otherwise.
		data.Add ("endless", !CoreData.IsLevelMode () ? "1" : "0");
		LogEvent (FIRE_EVENT.screen_view.ToString (), data);
	}
	public static void Lucky_Spin(int count)
	{
		Dictionary <string, object> data = GetDefaultParam ();
		data.Add ("count", count.ToString ());

		LogEvent (FIRE_EVENT.lucky_spin.ToString (), data);
	}

	#endregion

	public static void Share(Item song)
	{
		Dictionary <string, object> data = GetDefaultParam (true);
		data.Add ("name", song.name);
		data.Add ("song_unlock", GetUnlockTypeString(song.type));
		data.Add ("level", CoreData.GetGameLevel ().ToString ());
		LogEvent ("share", data);
	}
	public static void Song(SONG_STATUS st, Item song, float progress = 0f, int score = 0, float playTime = 0f, int currency = 0, string challenge = null)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		// Local songs are reported only as "local_song", with no unlock type. A start carries the
		// optional challenge, while every other status carries the play statistics.
		if (!RemoteFilesData.instance.IsLocalSong(song.path)) {
			data.Add ("name", song.name);
			data.Add ("song_unlock", GetUnlockTypeString(song.type));
		} else {
			data.Add ("name", "local_song");
		}
		data.Add ("level", CoreData.GetGameLevel ().ToString ());
		if (st == SONG_STATUS.song_start)
		{
			userProperties.Update_song_start(1);
		} else {
			data.Add ("playtime", playTime);
			data.Add ("score", score);
			data.Add ("progress", progress);
			data.Add ("currency", currency);
		}

		if (st == SONG_STATUS.song_result)
		{
			userProperties.Update_song_end(1);
		}

		if (st == SONG_STATUS.song_start && challenge != null) {
			data.Add ("challenge", challenge);
		}

		LogEvent (st.ToString (), data);
		AppsFlyerInit.TrackSong (song);
	}

	public static string GetUnlockTypeString(string type)
	{
		// Unknown types map to an empty string.
		string result = string.Empty;
		switch (type) {
		case "OPEN":
			result = "Default";
			break;
		case "VIDEO":
			result = "Ad";
			break;
		case "LOCK":
			result = "Currency";
			break;
		}

		return result;
	}

	public static void IAP_Impression()
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		LogEvent ("iap_" + Click_Show.show.ToString (), data);
	}
	public static void IAP_Click(string pack_name)
	{
		Dictionary <string, object> data = GetDefaultParam (false);
		data.Add ("name", pack_name);

		LogEvent ("iap_" + Click_Show.click.ToString (), data);
		userProperties.Update_iapltv (1);
	}
	//SESSION START
	public static void Start_Session()
	{
	}
	//SESSION END
	public static void End_Session()
	{
		if (PlayerPrefs.HasKey("Session_Duration"))
		{
		}
	}

	public static Dictionary <string, object> GetDefaultParam(bool includeScreen = true)
	{
		Dictionary <string, object> data = new Dictionary<string, object> ();
		if (includeScreen) {
			// Uses the singleton, so this throws before Awake has assigned instance.
			data.Add ("location", instance.GetCurrentLocation());
		}
		return data;
	}

	static void LogEvent(string name, Dictionary <string, object> param = null)
	{
		FIRE_EVENT type = FIRE_EVENT.NONE;

		try {
			// Enum.Parse throws for names that are not FIRE_EVENT members; the catch leaves type
			// as NONE, and such events skip the location rewrite below.
			type = (FIRE_EVENT)Enum.Parse (typeof(FIRE_EVENT), name);
		} catch {

		}

		if (type != FIRE_EVENT.NONE && param != null) {
			if (param.ContainsKey (AnalyticsParam.LOCATION)) {
				// For recognised events, spaces in the location become underscores and the event
				// name is appended. A location of "HOME MENU" on lucky_spin becomes
				// "HOME_MENU_lucky_spin".
				param [AnalyticsParam.LOCATION] = param [AnalyticsParam.LOCATION].ToString ().Replace (" ", "_") + "_" + type.ToString ();
			}
		}

		Parameter[] arrdata = null;
		if (param != null) {
			arrdata = new Parameter[param.Count];
			int i = 0;
			string str = string.Empty;
			foreach(KeyValuePair<string, object> kv in param)
			{
				string pname = kv.Key;
				object kvalue = kv.Value;
				// Int and float values become numeric Parameters through a string round-trip.
				// Everything else, such as strings, enums and bools, is sent as its ToString text.
				if (kv.Value.GetType() == typeof(float) || kv.Value.GetType() == typeof(int))
				{
					float f = float.Parse(kvalue.ToString());
					arrdata[i] = new Parameter(pname, f);
					str += pname + " fl: " + f + "\n";
				}
				else
				{
					str += pname + " na: " + kvalue + "\n";
					arrdata[i] = new Parameter(pname, kvalue.ToString());
				}
				i++;
			}
		}

		// Every event enters the queue; button_click events are logged under their location value
		// instead of their name.
		switch (name) {
		case "button_click":
			name = param[AnalyticsParam.LOCATION].ToString();
			queueData.Add(new KeyValuePair<string, Parameter[]>(name, arrdata));
			break;
		default:
			queueData.Add(new KeyValuePair<string, Parameter[]>(name, arrdata));
			break;
		}

		// The 21st queued event triggers sending all 21 in order. A failure on one entry is logged
		// and the rest are still sent, and afterwards the queue is replaced with an empty list.
		if (queueData.Count > 20) {
			foreach (KeyValuePair<string, Parameter[] > item in queueData) {
				try{
					FirebaseAnalytics.LogEvent (item.Key, item.Value);
				} catch (Exception e) {
					Debug.Log ("Firebase Event Error: " + e.ToString());
				}
			}
			queueData = new List<KeyValuePair<string, Parameter[]>>();
		}
	}


	public static void SetUserProperty(string name, string value)
	{
		foreach (KeyValuePair<string, string > item in queueUserData) {
		}
	}
}
