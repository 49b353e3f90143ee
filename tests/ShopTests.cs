using System.Reflection;
using Android;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Job 9: the shop shows its packs; buying asks the billing side, which answers unpaid; only a test's
// own paid callback grants a pack, through the Shop and through AdsManager.
public class ShopTests
{
    [Fact]
    public void ShopAsksBillingAndGrantsOnlyPaidCallbacks()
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
        Assert.Contains(shop + "Package1/Title: 宝石小礼包", screen);
        Assert.Contains(shop + "Package1/Icon/Text: 0.99元", screen);
        Assert.DoesNotContain(screen, l => l.StartsWith(shop + "Package4"));

        Transform window = Shop.instance.transform.Find("Window");
        foreach (int pack in new[] { 1, 2, 3, 4, 5 })
            GameFixture.Tap(window.Find("Package" + pack));
        Host.RunSeconds(2);
        Assert.Equal(new[] { "pay 1", "pay 2", "pay 3", "pay 5" }, GameActivity.Calls.FindAll(c => c.StartsWith("pay")));
        Assert.Equal(15, CoreData.instance.GetDiamonds());
        Assert.False(Configuration.instance.isNoAds);

        foreach (string to in new[] { "AdsManager", "Shop(Clone)" })
            foreach (var (id, add) in new[] { ("1", 200), ("2", 1000), ("3", 2000), ("5", 4000) })
            {
                int before = CoreData.instance.GetDiamonds();
                UnityPlayer.currentActivity.SendPurchaseSuccess(id, to);
                Host.RunFrames(2);
                Assert.Equal(before + add, CoreData.instance.GetDiamonds());
            }
        Assert.True(Configuration.instance.isNoAds);
        Assert.False(window.Find("Package0").gameObject.activeSelf);
        Host.RunSeconds(2);
        Assert.Contains("TopBar/OverlayCanvas/MessagePopup(Clone)/Window/Message: Purchase successful!", Scenes.Screen());
        Assert.Contains("TopBar/Diamonds/Text: 14415", Scenes.Screen());
        Assert.Empty(Host.Errors);
    }

    // The store's products, when it reports them, give the prices and names; the sale tag shows on 5.
    [Fact]
    public void StoreProductsGivePricesNamesAndSaleTag()
    {
        GameFixture.StartHome();
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Enable_SaleOffIAP] = 1;
        InAppPurchaser.instance.OnInitialized(new Store(), null);
        Host.Run(() => Util.ShowNeedMore(35));
        Host.RunFrames(2);
        var screen = Scenes.Screen();
        string shop = "TopBar/OverlayCanvas/Shop(Clone)/Window/";
        Assert.Contains(shop + "Title: You need 35 more diamonds", screen);
        Assert.Contains(shop + "Package2/Icon/Text: US$ 2", screen);
        Assert.Contains(shop + "Package2/Title: Pack diamond_pack_2 ", screen);
        Assert.Contains(shop + "Package5/Label/Text: Limited sale", screen);
        Assert.Empty(Host.Errors);
    }

    class Store : ProductCollection, IStoreController
    {
        public ProductCollection products => this;

        public override Product WithID(string id)
        {
            var meta = new ProductMetadata();
            Set(meta, "localizedPriceString", "US$ " + id[^1]);
            Set(meta, "localizedTitle", "Pack " + id + " (Game)");
            return Set(new Product(), "metadata", meta);
        }

        static T Set<T>(T o, string name, object value)
        {
            typeof(T).GetField("<" + name + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
            return o;
        }
    }
}
