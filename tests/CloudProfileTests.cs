using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using Xunit;

// Facebook login and the cloud profile (CoreUser, UserEntry, FirebaseSDK, LeaderBoardUI).
public class CloudProfileTests
{
    static DatabaseReference Root => FirebaseDatabase.DefaultInstance.RootReference;

    /// <summary>
    /// Blocks on Result to read a path synchronously; a path that holds nothing gives null, which
    /// the delete checks rely on.
    /// </summary>
    static object Db(string path) => Root.Child(path).GetValueAsync().Result.Value;

    // A friend who played before (StartHome leaves no one signed in and an empty database).
    static void AddFriend()
    {
        FB.FriendIds.Add("f1");
        // A multi-path update: it links Facebook id f1 to auId au1 and gives au1 a Total score of
        // 500, both in its profile and on the Total board.
        Root.UpdateChildrenAsync(new Dictionary<string, object> { ["Links/f1"] = "au1", ["Users/au1/score/Total"] = 500, ["LeaderBoards/Total/au1"] = 500 });
    }

    static void Login()
    {
        GameFixture.Tap(GameObject.Find("LoginButton").transform);
        Assert.True(Host.RunUntil(() => CoreUser.instance.loadedFriend));
        Host.RunSeconds(2);
    }

    [Fact]
    public void NewUserLogsInGetsProfileFriendsAndRanks()
    {
        GameFixture.StartHome();
        AddFriend();
        // The device's best of 120 on song1 becomes the Total board score at first login, as
        // checked below.
        Host.Run(() => { CoreData.SetBestScore(120, "song1.mp3"); CoreData.SetOpenSong("song3.mp3"); });
        Login();
        UserEntry me = CoreUser.instance.user;
        // The screen shows 35 while the saved gameData reads 15: the 20 first-login diamonds are
        // shown but are not in that saved snapshot.
        Assert.Contains("TopBar/Diamonds/Text: 35", Scenes.Screen());
        Assert.Equal(me.auId, Db("Links/" + FB.UserId));
        Assert.NotNull(Db("Users/" + me.auId + "/createdDate"));
        Assert.Contains("\"diamonds\":15", (string)Db("Users/" + me.auId + "/gameData"));
        Assert.Equal(120L, Db("LeaderBoards/Total/" + me.auId));
        // Ordered by Total score: au1's 500 comes ahead of this user's 120, which makes this user
        // rank 2.
        Assert.Equal(new[] { "au1", me.auId }, CoreUser.instance.GetFriendList("Total").Select(u => u.auId));
        Assert.Equal(2, me.ranks["Total"]);
        Assert.Contains("HomeManager/Home/LeaderBoardUI/Title: " + LocalizationManager.instance.GetLocalizedValue("SHARE_YOUR_FRIENDS"), Scenes.Screen());
        // A second tap while signed in does nothing.
        GameFixture.Tap(GameObject.Find("LoginButton").transform);
        // The overlay staying hidden shows that no second login started.
        Assert.False(SceneFader.instance.overlay.gameObject.activeSelf);

        // A play's end reports the score: the best is kept on the device, the boards and the user.
        Host.Run(() => HomeManager.instance.Play());
        Assert.True(Host.RunUntil(() => GameController.c != null && Ball.b != null, 6000));
        Host.RunSeconds(1);
        // 600 hits beat both the device best of 120 and au1's 500, so the user moves to rank 1.
        Host.Run(() => { GameController.c.StartGame(); for (int i = 0; i < 600; i++) GameController.c.Hit(); GameController.c.GameOver(); });
        Assert.Equal(600, CoreData.GetBestScore());
        Assert.Equal(600L, Db("LeaderBoards/Total/" + me.auId));
        Assert.Equal(600L, Db("Users/" + me.auId + "/score/Total"));
        Assert.Equal(1, me.ranks["Total"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExistingUserIsRestoredOnAnotherDevice()
    {
        string data = GameFixture.StartHome();
        Login();
        Host.Run(() =>
        {
            CoreData.instance.SetDiamonds(300);
            CoreData.SetGameLevel(4);
            CoreData.SetOpenBall(3);
            CoreData.SetOpenSong("song3.mp3");
            PlayerPrefs.SetInt("achievement_UNLOCK_BALL_5", (int)AchievementStatus.RECEIVED);
            CoreData.instance.UpdateAchievement();
        });
        Host.Pause(true);
        string au = CoreUser.instance.user.auId;

        // Another device: nothing stored there, the Facebook token kept; the profile comes after FB.Init.
        GameFixture.Restart(data + "-other");
        Assert.True(Host.RunUntil(() => CoreUser.instance.loadedFriend));
        Assert.Equal(au, CoreUser.instance.user.auId);
        Assert.Contains("TopBar/Diamonds/Text: 300", Scenes.Screen());
        Assert.Equal(4, CoreData.GetGameLevel());
        Assert.True(CoreData.IsOpenBall(3));
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song2.mp3", "LOCK"));
        Assert.Equal(SONGTYPE.OPEN, CoreData.GetSongType("song3.mp3", "LOCK"));
        Assert.Equal(3, CoreData.SongUnlockCount());
        Assert.Equal(AchievementStatus.RECEIVED, CoreData.instance.achievementList.First(a => a.type == AchievementType.UNLOCK_BALL_5).status);
        // The level only rises.
        Host.Run(() => { CoreData.SetGameLevel(9); CoreUser.instance.user.RestoreGameData(); });
        Assert.Equal(9, CoreData.GetGameLevel());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FailedLoadClearsUserThenBoardsAnswerQueriesAndDelete()
    {
        GameFixture.StartHome();
        AddFriend();
        // Database reads fail while this is set, so loading the user fails and the popup's message
        // shows.
        FirebaseDatabase.ReadError = "Permission denied";
        Host.Run(() => CoreUser.instance.FacebookLogin());
        Host.RunSeconds(1);
        Assert.Null(CoreUser.instance.user);
        Assert.Contains(Scenes.Screen(), l => l.EndsWith("Message: Can't load the user. Please restart the game!"));
        // Signed out, a score stays on the device.
        FirebaseDatabase.ReadError = null;
        Host.Run(() => CoreUser.instance.ReportScore(200, "song1.mp3"));
        Assert.Equal(200, CoreData.GetBestScore());
        // Only au1's entry is there: the signed-out score never reached the board.
        Assert.Single((Dictionary<string, object>)Db("LeaderBoards/Total"));

        // The next sign-in checks the cloud again: no profile there, so the first-login diamonds come.
        Login();
        string au = CoreUser.instance.user.auId;
        Assert.Contains("TopBar/Diamonds/Text: 35", Scenes.Screen());
        // The device best of 200, kept while signed out, is uploaded once the login succeeds.
        Assert.Equal(200L, Db("LeaderBoards/Total/" + au));

        Root.UpdateChildrenAsync(new Dictionary<string, object> { ["LeaderBoards/Total/au2"] = 50, ["LeaderBoards/Total/au3"] = 900 });
        List<UserEntry> top = null;
        // OrderByValue with StartAt 100 drops au2's 50. Of 200, 500 and 900 in ascending order,
        // LimitToLast 2 keeps 500 (au1) and 900 (au3).
        var query = new Dictionary<FirebaseSDK.QUERY_KEY, object> { [FirebaseSDK.QUERY_KEY.OrderByValue] = null, [FirebaseSDK.QUERY_KEY.StartAt] = 100, [FirebaseSDK.QUERY_KEY.LimitToLast] = 2 };
        Host.Run(() => FirebaseSDK.instance.GetValues("LeaderBoards/Total", query, t => top = t.Result.Children.Select((c, i) => new UserEntry(c, "Total", i + 1)).ToList()));
        Assert.Equal(new[] { "au1", "au3" }, top.Select(u => u.auId));
        Assert.Equal(new[] { 500, 900 }, top.Select(u => u.scores["Total"]));

        // On the songs' boards a lower play leaves the song's best.
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Level_Enable] = 0;
        Host.Run(() => { CoreUser.instance.ReportScore(330, "song1.mp3"); CoreUser.instance.ReportScore(120, "song1.mp3"); });
        // 330 is kept although 120 was reported after it.
        Assert.Equal(330L, Db("LeaderBoards/song1/" + au));

        Host.Run(() => CoreUser.instance.user.Delete());
        Assert.Null(Db("Users/" + au));
        Assert.Null(Db("LeaderBoards/Total/" + au));
        // Delete removes only this user's profile and board entry; au1's score stays.
        Assert.Equal(500L, Db("LeaderBoards/Total/au1"));
        Assert.Empty(Host.Errors);
    }
}
