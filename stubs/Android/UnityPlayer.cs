// Stand-in for the Java side's com.unity3d.player.UnityPlayer and the game's activity (ads and
// billing), reached through AndroidJavaClass. Not the maker's code.
// A rewarded ad runs and is watched: a frame later the activity sends AdsManager.GiveReward, as
// UnitySendMessage does. Other ad calls are only recorded. Billing answers unpaid: pay and checkPay
// grant nothing and send nothing; only a test's own call of SendPurchaseSuccess sends the paid
// callback.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static GameActivity currentActivity = new GameActivity();
    }

    public class GameActivity
    {
        // Every call the game made on the activity, e.g. "showBannerControl", "pay 3".
        public static List<string> Calls = new List<string>();

        public void showBannerControl()
        {
            Calls.Add("showBannerControl");
        }

        public void showInterstitialAdControl()
        {
            Calls.Add("showInterstitialAdControl");
        }

        public void showRewardedAdControl()
        {
            Calls.Add("showRewardedAdControl");
            Send("AdsManager", "GiveReward", "1");
        }

        public void showRewardedAdControl2()
        {
            Calls.Add("showRewardedAdControl2");
            Send("AdsManager", "GiveReward", "2");
        }

        public bool isRewardAdReady()
        {
            return true;
        }

        public bool isHideBtn()
        {
            return false;
        }

        public void debugLog(string msg)
        {
            Calls.Add("debugLog " + msg);
        }

        public void Debug()
        {
            Calls.Add("Debug");
        }

        public void pay(string id)
        {
            Calls.Add("pay " + id);
        }

        public void checkPay()
        {
            Calls.Add("checkPay");
        }

        // For tests only: the store's paid callback for product id, sent as UnitySendMessage would.
        public void SendPurchaseSuccess(string id, string objectName = "AdsManager")
        {
            Send(objectName, "PurchaseSuccess", id);
        }

        static void Send(string objectName, string method, string arg)
        {
            Host.NextFrame(() => GameObject.Find(objectName)?.SendMessage(method, arg));
        }
    }
}
