using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The free gifts: one video offer a gift; the ad's end gives it and completes its button.
public class FreeGiftTests
{
    static Button[] Offers() { return FreeVideo.instance.container.GetComponentsInChildren<Button>(); }

    [Fact]
    public void OffersListDiamondsLockedVideoBallsAndVideoSongsAndTheAdGivesThem()
    {
        GameFixture.StartHome();
        Host.Run(() => { CoreData.SetOpenBall(7); TopBar.instance.ShowFreeVideo(); });
        Host.RunFrames(1);
        // Diamonds, ball 6 (ball 7 is open already), Fourth Wind.
        Button[] offers = Offers();
        Assert.Equal(3, offers.Length);
        foreach (Button offer in offers)
        {
            Host.Run(offer.onClick.Invoke);
            Host.RunFrames(1);
        }
        Assert.Equal(35, CoreData.instance.GetDiamonds());
        Assert.True(CoreData.IsOpenBall(6));
        Assert.Equal("OPEN", PlayerPrefs.GetString("song4.mp3"));
        Assert.Equal(new[] { true, false, false }, offers.Select(o => o.gameObject.activeSelf));

        Host.Run(FreeVideo.instance.Close);
        Host.RunSeconds(0.5f);
        Host.Run(TopBar.instance.ShowFreeVideo);
        Host.RunFrames(1);
        Assert.Single(Offers());
        Assert.Empty(Host.Errors);
    }
}
