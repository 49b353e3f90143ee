using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

// Analytics (AnalyticHelper, UserProperties): sessions, pause time, locations and popups, events
// queued (button clicks under their location) and sent to Firebase Analytics in batches, saved counters.
public class AnalyticsTests
{
    static void Tap(GameObject button)
    {
        GameFixture.Tap(button.transform);
        Host.RunSeconds(1);
    }

    [Fact]
    public void SessionsLocationsAndQueuedClicksReachFirebase()
    {
        GameFixture.StartHome();
        AnalyticHelper a = AnalyticHelper.instance;
        Assert.Equal(1, a.sessionID);
        Assert.Equal("HOME", a.GetCurrentLocation());

        // A popup is the location while open; its click is queued under it.
        Tap(TopBar.instance.diamondContainer);
        Assert.Equal("SHOP", a.GetCurrentLocation());
        Assert.Equal(new[] { "screen_view", "screen_view", "iap_show", "SHOP" }, AnalyticHelper.queueData.Select(e => e.Key));
        Tap(Shop.instance.transform.Find("Window/Package0").gameObject);
        Host.Run(() => Shop.instance.Close());
        Assert.Equal("HOME", a.GetCurrentLocation());

        // The 21st queued event sends them all; a tap queues its click and the new screen.
        for (int i = 0; i < 8; i++)
        {
            Assert.Empty(FirebaseAnalytics.Logged);
            Tap(GameObject.Find("SettingsButton"));
        }
        Assert.Equal("screen_view", AnalyticHelper.queueData.Single().Key);
        Assert.Equal(new[] { "screen_view", "iap_show", "SHOP", "videoads_finish", "currency_income", "HOME", "SETTINGS" }, FirebaseAnalytics.Logged.Select(e => e.Key).Distinct());
        Assert.Equal(21, FirebaseAnalytics.Logged.Count);
        Assert.Equal(new object[] { "SHOP", "Button_Shop" }, FirebaseAnalytics.Logged[3].Value.Select(p => p.Value));
        // A song's start with no challenge is queued too.
        Host.Run(() => AnalyticHelper.Song(SONG_STATUS.song_start, RemoteFilesData.instance.songList["song1.mp3"]));
        Assert.Equal("song_start", AnalyticHelper.queueData.Last().Key);

        // A pause adds the active seconds to the session time and saves the counters (the shop's free video
        // was watched); a short break keeps the session, 30 minutes away start a new one.
        a.startActiveTime = DateTime.Now.AddSeconds(-100);
        Host.Pause(true);
        Assert.Equal(100, PlayerPrefs.GetFloat("Session_Duration"));
        Assert.Equal(1, PlayerPrefs.GetInt("up_videoads_finish"));
        Host.Pause(false);
        Assert.Equal(1, a.sessionID);
        Host.Pause(true);
        Assert.Equal(100, PlayerPrefs.GetFloat("Session_Duration"));
        a.lastActiveTime = DateTime.Now.AddMinutes(-31);
        Host.Pause(false);
        Assert.Equal(2, PlayerPrefs.GetInt("Session_ID"));
        Assert.Empty(Host.Errors);
    }
}
