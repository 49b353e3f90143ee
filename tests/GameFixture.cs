// What the tests share: a fresh game started with the start program's scenes and set-up, run until Home
// shows. Tests run one at a time: the engine stand-in is one world.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameFixture
{
    // Resets the engine and the services' stand-ins (no one signed in, an empty database, no records),
    // registers the scenes with a fresh temporary data folder, starts "Init" and runs
    // until Home shows. Returns the data folder.
    public static string StartHome()
    {
        Host.Reset();
        Facebook.Unity.FB.LogOut();
        Facebook.Unity.FB.FriendIds.Clear();
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignOut();
        Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.RemoveValueAsync();
        Firebase.Database.FirebaseDatabase.ReadError = null;
        Firebase.Analytics.FirebaseAnalytics.Logged.Clear();
        AnalyticHelper.queueData.Clear();
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Start(data);
        return data;
    }

    // Quits and starts the game again on the player data in data (PlayerPrefs are saved on quit), the
    // services' stand-ins as they were, on a device in that language.
    public static void Restart(string data, SystemLanguage device = SystemLanguage.English)
    {
        Host.Quit();
        Host.Reset();
        Application.systemLanguage = device;
        Start(data);
    }

    static void Start(string data)
    {
        Scenes.RegisterFor(data);
        Host.Start(data, "Init");
        Assert.True(Host.RunUntil(Scenes.HomeShown), "Home did not show");
    }

    // A player's tap on the button of that object.
    public static void Tap(Component button)
    {
        Host.Run(button.GetComponent<Button>().onClick.Invoke);
    }
}
