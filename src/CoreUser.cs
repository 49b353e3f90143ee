/*
 * Keeps one persistent player record that is built when a Facebook token is exchanged for a
 * Firebase sign-in, then loads or creates that player's cloud profile and finds which Facebook
 * friends have linked accounts. At startup, Facebook init leads to a wait for Firebase auth and
 * then to AuthStateChanged. A manual login goes through FacebookLogin, the result handler and the
 * Firebase credential exchange. Friend loading runs from the Graph friends call, through a Links
 * lookup per friend and a profile fetch per linked friend, to CompletedLoadFriend. `user` and
 * `friendList` are shared by all of these and by the leaderboard query GetFriendList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;

using Facebook.Unity;

public class CoreUser : MonoBehaviour {

	public delegate void LoggedHandler();
	public event LoggedHandler onLogged;
	public delegate void FriendLoadedHandler();
	public event FriendLoadedHandler onFriendLoaded;

	public static CoreUser instance;

	public UserEntry user;
	private List<UserEntry> friendList = new List<UserEntry>();
	[HideInInspector]
	public bool loadedFriend;

	/// <summary>
	/// The first instance is kept across scene loads. Any later copy destroys its own GameObject,
	/// so only one CoreUser survives.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
	}

    private void GetStats()
    {
        FirebaseSDK.instance.db
          .Child("Users").GetValueAsync().ContinueWithOnMainThread(task => {
              if (task.IsFaulted)
              {
                  Debug.Log(task.Exception.ToString());
              }
              else if (task.IsCompleted)
              {
                  DataSnapshot data = task.Result;

                  StartCoroutine(ParseStatsData(data));
              }
          });
    }

    IEnumerator ParseStatsData(DataSnapshot data)
    {
        string allScores = "score," + "speed";
        foreach (Item item in RemoteFilesData.instance.songList.Values)
        {
            SONGTYPE songType = CoreData.GetSongType(item.path, item.type);

            if (songType == SONGTYPE.OPEN)
            {
                allScores += "," + item.path;
            }
        }
        yield return null;

        foreach (DataSnapshot record in data.Children)
        {
            string id = record.Key;

            string scores = "";

            DataSnapshot s1 = record.Child("score");
            if (s1.Value != null)
            {
                scores += s1.Value;
            }
            else
            {
                scores += "0";
            }

            DataSnapshot s2 = record.Child("speed");
            if (s2.Value != null)
            {
                scores += "," + s2.Value;
            }
            else
            {
                scores += ",0";
            }

            foreach (Item item in RemoteFilesData.instance.songList.Values)
            {
                SONGTYPE songType = CoreData.GetSongType(item.path, item.type);

                if (songType == SONGTYPE.OPEN)
                {
                    DataSnapshot s = record.Child(item.path);
                    if (s.Value != null)
                    {
                        scores += "," + s.Value;
                    }
                    else
                    {
                        scores += ",NA";
                    }
                }

            }

            yield return null;

        }
    }


    void Start() {
		InitializeFacebook();
	}

    public void InitializeFacebook()
    {
        FB.Init(OnInitFacebookComplete, OnFacebookHideUnity);
    }

	public void FacebookLogin() {
		Debug.Log("FacebookLogin");
		// A login starts only when no player record exists yet. The friends permission is
		// requested only when the remote config flag allows it. The overlay stays up until the
		// result handler or a failed Firebase sign-in hides it.
		if (this.user == null) {
			if (RemoteCfg.GetBool(RemoteCfg.Key.FriendPermission)) {
                FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, FacebookLoginHandleResult);
            }
            else {
                FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, FacebookLoginHandleResult);
            }
			SceneFader.instance.ShowOverlay(false, true);
		}
	}
	
	/// <summary>
	/// Login with facebook callback
	/// </summary>
	/// <param name="result">Result.</param>
	protected void FacebookLoginHandleResult(IResult result) {

        Debug.Log("FacebookLoginHandleResult");
        // Success is judged by FB.IsLoggedIn, not by fields of the result. On failure the raw
        // result is logged and the overlay is hidden.
        if (FB.IsLoggedIn) {            
			FacebookLoginFireBase(AccessToken.CurrentAccessToken.TokenString);
		}
		else {
			Debug.Log(result.RawResult);
			SceneFader.instance.HideOverlay();
		}
	}

	
#region Facebook callbacks
	
	private void OnInitFacebookComplete()
	{
		FB.ActivateApp();
        Debug.Log("OnInitFacebookComplete");

        // Only a token saved from an earlier session starts the automatic sign-in path.
        if (AccessToken.CurrentAccessToken != null)
        {
			Debug.Log("CurrentAccessToken: " + AccessToken.CurrentAccessToken.TokenString);
			StartCoroutine(WaitAuthInit());
		}
	}

    private IEnumerator WaitAuthInit()
    {
        // Waits only while Firebase is still in INIT and auth is not yet created. If the status
        // leaves INIT with auth still null, AuthStateChanged then finds auth null and does
        // nothing.
        while (FirebaseSDK.firebaseStatus == FirebaseSDK.FirebaseStatus.INIT && FirebaseSDK.instance.auth == null)
        {
            yield return null;
        }
        AuthStateChanged();
    }

    private void OnFacebookHideUnity(bool isGameShown)
    {
    }
#endregion

    private void FacebookLoginFireBase(string accessToken) {
		Credential credential = FacebookAuthProvider.GetCredential(accessToken);

		// Only cancellation and failure are handled here, by hiding the overlay. A successful
		// sign-in does not call AuthStateChanged from this callback.
		FirebaseSDK.instance.auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {

            if (task.IsCanceled || task.IsFaulted)
            {
                SceneFader.instance.HideOverlay();
            }

            return;
		});
	}

	public void AuthStateChanged() {
		// All four conditions must hold. A non-null user blocks a second run from replacing the
		// record, and the Firebase user and the Facebook token are both read in the next lines.
		if (this.user == null && FirebaseSDK.instance.auth != null && FirebaseSDK.instance.auth.CurrentUser != null && AccessToken.CurrentAccessToken != null) {
			// True only while the flag is 0, meaning it was never set or was reset after a failed
			// load. In that case the cloud record is read. Otherwise the local scores are uploaded
			// straight away.
			bool isFBBonus = PlayerPrefs.GetInt("bonus_fb_login", 0) == 0;
			this.user = new UserEntry(FirebaseSDK.instance.auth.CurrentUser, AccessToken.CurrentAccessToken.UserId);
			if (isFBBonus) {
				// The flag is set before the cloud load returns. If that load fails, the user is
				// cleared and the flag put back, so the next sign-in checks the cloud again.
				PlayerPrefs.SetInt("bonus_fb_login", 1);
				Debug.Log("Try loading user data");
                FirebaseSDK.instance.db.Child("Users").Child(this.user.auId).GetValueAsync().ContinueWithOnMainThread(task => {
                    Debug.Log("Try loading user data completed");
                    if (task == null || task.IsFaulted || task.IsCanceled)
                    {
                        this.user = null;
                        PlayerPrefs.SetInt("bonus_fb_login", 0);
                        Util.ShowMessage("Can't load the user. Please restart the game!", 0);
                        Debug.Log(task == null ? "Task is null" : task.IsCanceled ? "Task is canceled" : task.Exception.ToString());
                    }
                    else if (task.IsCompleted)
                    {
                        Debug.Log("Task.IsCompleted");
                        DataSnapshot result = task.Result;
						// A stored record replaces the temporary entry and restores game data.
						// With no record, the player is treated as new: scores are uploaded, a
						// creation time is stamped, a backup is made and the first-login diamonds
						// are granted.
						if (result != null && result.Value != null) {
							Debug.Log("Sure existing user");
							AnalyticHelper.FacebookLogin(LOGIN_TYPE.Existing_User);

							this.user = new UserEntry(result);
							//download game data
							this.user.RestoreGameData();

							ReloadUI();
						}
						else {
							Debug.Log("Sure new user");
							AnalyticHelper.FacebookLogin(LOGIN_TYPE.New_User);
                            Debug.Log("SaveMyProfiles");
                            StartCoroutine(SaveMyProfiles());
                            this.user.createdDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                            Debug.Log("Backup");
                            this.user.Backup();

							TopBar.instance.UpdateDiamond(RemoteCfg.GetInt(RemoteCfg.Key.Diamond_LOGIN_1ST), Income_Type.ACHIEVEMENT);
						}
                        Debug.Log("FB.API: me/friends");
                        // Friends are requested only after a successful cloud load. On failure the
                        // user is cleared and no friend load starts.
                        FB.API("/me/friends", HttpMethod.GET, this.HandleLoadFriends, null);
                    }
                });
			}
			else {
                StartCoroutine(SaveMyProfiles());
                Debug.Log("FB.API: me/friends");
                FB.API("/me/friends", HttpMethod.GET, this.HandleLoadFriends, null);
            }

			// In the first-login branch this fires before the cloud load returns, so listeners may
			// see the temporary entry.
			if (this.onLogged != null) {
				this.onLogged();
			}
		}
	}

	private void ReloadUI() {
		if (SongList.instance != null) {
			SongList.instance.ReloadSongs();
		}
		TopBar.instance.diamiondText.text = CoreData.instance.GetDiamonds().ToString();
	}

	/// <summary>
	/// Waits until the song list has entries, then rebuilds the score map from local best scores.
	/// For example, open songs with bests of 120, 0 and 80 give two entries, and a Total of 200
	/// when level mode is off.
	/// </summary>
	IEnumerator SaveMyProfiles() {
		Debug.Log("SaveMyProfiles");
		while (RemoteFilesData.instance.songList.Count == 0) {
			yield return null;
		}
		
		this.user.scores = new Dictionary<string, int>();
		int total = 0;
		foreach (Item item in RemoteFilesData.instance.songList.Values) {
			SONGTYPE songType = CoreData.GetSongType(item.path, item.type);

			if (songType == SONGTYPE.OPEN) {
				int score = CoreData.GetBestScore(item.path);
				if (score > 0) {
					this.user.scores[Util.SongToBoardId(item.path)] = score;
					total += score;
				}
			}
		}
		// Total is the sum of the best scores of open songs that have a score above 0; in level
		// mode every song gives the one shared best, which is the Total itself.
		this.user.scores["Total"] = RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable) ? CoreData.GetBestScore() : total;
		this.user.SaveProfiles();
	}
	
	Dictionary<string, object> NewItem(string id) {
		Dictionary<string, object> item = new Dictionary<string, object>();
		item.Add("id", id);
		return item;
	}

	void HandleLoadFriends(IGraphResult result) 
	{
        Debug.Log("HandleLoadFriends");
        if (string.IsNullOrEmpty(result.Error)) {
			// Every Links lookup raises the shared counter i, including failed ones and friends
			// with no link. The callback that brings i to friends.Count starts
			// ReloadFriends(true). For example, with 3 friends of whom one is unlinked, the list
			// holds 2 entries and the reload starts after the third reply.
			this.friendList = new List<UserEntry>();
			IDictionary<string, object> dict = result.ResultDictionary;
			// The cast assumes the Graph result holds a "data" list of dictionaries that each
			// carry an "id".
			List<object> friends = (List<object>)dict["data"];
			if (friends.Count == 0) {
				this.CompletedLoadFriend();
			}
			else {
				int i = 0;
				foreach (object obj in friends) {
					Dictionary<string, object> friend = (Dictionary<string, object>)obj;
					FirebaseSDK.instance.db.Child("Links").Child(friend["id"].ToString()).GetValueAsync().ContinueWithOnMainThread(task => {
						i++;
						if (task == null || task.IsFaulted || task.IsCanceled) {
							Debug.Log(task == null ? "Task is null" : task.IsCanceled ? "Task is canceled" : task.Exception.ToString());
						}
						else if (task.IsCompleted) {
							DataSnapshot data = task.Result;
							if (data != null && data.Value != null) {
								// Under Links, the key is the Facebook id and the value is the
								// auth id used for the Users lookup.
								UserEntry userEntry = new UserEntry { fbId = data.Key, auId = data.Value.ToString() };
								friendList.Add(userEntry);
							}
						}
						if (i == friends.Count) {
							ReloadFriends(true);
						}
					});
				}
			}
		}
		else
		{
            Debug.Log("HandleLoadFriends Error:" + result.Error);
            this.CompletedLoadFriend();
		}
	}

	public void ReloadFriends(bool force = false) 
	{
		// Without force, this runs only after one friend load has completed. Each friend's profile
		// is fetched and bound. Completion fires when the counter reaches friendList.Count,
		// whether or not each fetch succeeded.
		if (loadedFriend || force) {
			int i = 0;
			if (friendList.Count > 0) {
				foreach (UserEntry friend in friendList) {
					FirebaseSDK.instance.db.Child("Users").Child(friend.auId).GetValueAsync().ContinueWithOnMainThread(task => {
						i++;
						if (task == null || task.IsFaulted || task.IsCanceled) {
							Debug.Log(task == null ? "Task is null" : task.IsCanceled ? "Task is canceled" : task.Exception.ToString());
						}
						else if (task.IsCompleted) {
							DataSnapshot data = task.Result;
							if (data != null && data.Value != null) {
								friend.Bind(data);
							}
						}
						if (i == friendList.Count) {
							this.CompletedLoadFriend();
						}
					});
				}
			}
			else {
				this.CompletedLoadFriend();
			}
		}
	}
	
	public void CompletedLoadFriend() {
		// Called on every ending of a friend load: success, an empty list or a Graph error. It
		// hides the overlay and notifies listeners.
		SceneFader.instance.HideOverlay();
		loadedFriend = true;
		if (this.onFriendLoaded != null) {
			this.onFriendLoaded();
		}
		if (LeaderBoardUI.instance != null) {
			LeaderBoardUI.instance.FriendLoadedTrigger();
		}
	}

	public void ReportScore(int score, string songID) 
	{
		// The best score is always stored locally. The cloud write needs a signed-in player and a
		// song that is not local, and it sends the stored best and the Total rather than the raw
		// score.
		CoreData.SetBestScore(score, songID);
		if (this.user != null && !RemoteFilesData.instance.IsLocalSong(songID))
        {
			this.user.SaveScores(Util.SongToBoardId(songID), CoreData.GetBestScore(songID), CoreData.GetBestScore("Total"));
		}
	}

	public List<UserEntry> GetFriendList(string boardId) 
	{
		List<UserEntry> list = new List<UserEntry>();
		// The player and each friend are included only if they have a score on this board.
		if (this.user != null && this.user.scores != null && this.user.scores.ContainsKey(boardId)) {
			list.Add(this.user);
		}
		for (int i = 0; i < this.friendList.Count; i++) {
			if (this.friendList[i].scores != null && this.friendList[i].scores.ContainsKey(boardId)) {
				list.Add(friendList[i]);
			}
		}
		//sort
		list.Sort((UserEntry x, UserEntry y) => -1 * x.scores[boardId].CompareTo(y.scores[boardId]));
		//get ranks
		for (int i = 0; i < list.Count; i++) {
			// Ranks are written into each entry's own ranks map, so they overwrite ranks from the
			// last query for the same board.
			list[i].ranks[boardId] = i + 1;
		}
		return list;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only on pause, not on resume, are preferences flushed and the player data backed up.
		if (pauseStatus)
		{
			PlayerPrefs.Save();
			if (this.user != null) {
				this.user.Backup();
			}
		}
	}

	void OnApplicationQuit()
    {
        // On quit, only preferences are flushed. No backup is made here.
        PlayerPrefs.Save();
    }

}
