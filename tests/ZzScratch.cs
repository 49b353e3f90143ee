using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ZzScratch
{
    readonly ITestOutputHelper o; public ZzScratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Explore()
    {
        GameFixture.StartHome();
        SongList l = SongList.instance;
        foreach (var kv in l.items) o.WriteLine(kv.Key + " " + kv.Value.name + " " + kv.Value.transform.localPosition + " " + kv.Value.GetComponent<SongItem>().type);
        o.WriteLine("effect " + l.effectItem.transform.localPosition + " playing " + l.playingItem?.songID);
        foreach (Transform c in l.container) o.WriteLine(c.name + " " + c.gameObject.activeSelf + " " + c.localPosition);
        Host.Run(() => l.UploadButton_Click(1));
        Host.RunFrames(20);
        foreach (string s in Scenes.Screen()) if (s.Contains("FileSelector")) o.WriteLine(s);
        o.WriteLine(string.Join("\n", Host.Errors));
    }
}
