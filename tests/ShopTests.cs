using Android;
using UnityEngine;
using Xunit;

// The shop shows its packs; buying asks the billing side, which answers unpaid; only a test's
// own paid callback grants a pack, through the Shop and through AdsManager.
public class ShopTests
{
    // The diamonds tap opens the shop; each pack's tap asks billing to pay it, and nothing is granted.
    [Fact]
    public void ShopTapsAskBillingToPayAndGrantNothing()
    {
        GameActivity.Calls.Clear();
        GameFixture.StartHome();
        Assert.Contains("checkPay", GameActivity.Calls);
        GameFixture.Tap(TopBar.instance.diamondContainer.transform);
        Host.RunSeconds(1);
        var screen = Scenes.Screen();
        string shop = "TopBar/OverlayCanvas/Shop(Clone)/Window/";
        Assert.Contains(shop + "Title: 商店", screen);
        Assert.Contains(shop + "Package0/Title: +20", screen);
        Assert.Contains(shop + "Package1/Icon/Text: 0.99元", screen);
        Assert.DoesNotContain(screen, l => l.StartsWith(shop + "Package4"));

        foreach (int pack in new[] { 1, 2, 3, 4, 5 })
            GameFixture.Tap(Shop.instance.transform.Find("Window/Package" + pack));
        Host.RunSeconds(2);
        Assert.Equal(new[] { "pay 1", "pay 2", "pay 3", "pay 5" }, GameActivity.Calls.FindAll(c => c.StartsWith("pay")));
        Assert.Equal(15, CoreData.instance.GetDiamonds());
        Assert.False(Configuration.instance.isNoAds);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PaidCallbacksGrantTheirPacks()
    {
        GameFixture.StartHome();
        GameFixture.Tap(TopBar.instance.diamondContainer.transform);
        void Paid(string id, string to, int diamonds)
        {
            UnityPlayer.currentActivity.SendPurchaseSuccess(id, to);
            Host.RunFrames(2);
            Assert.Equal(diamonds, CoreData.instance.GetDiamonds());
        }
        // Through the Shop, pack 3 gives its +2000 and not no ads; pack 5 gives 4000 and no ads, hiding
        // the video pack. Through AdsManager, pack 2 gives 1000.
        Paid("3", "Shop(Clone)", 2015);
        Assert.False(Configuration.instance.isNoAds);
        Assert.Contains("TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Purchase successful!", Scenes.Screen());
        Paid("5", "Shop(Clone)", 6015);
        Assert.True(Configuration.instance.isNoAds);
        Assert.False(Shop.instance.transform.Find("Window/Package0").gameObject.activeSelf);
        Paid("2", "AdsManager", 7015);
        Assert.Empty(Host.Errors);
    }
}
