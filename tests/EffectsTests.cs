/*
 * Checks three effect components on bare GameObjects after Host.Reset. Each test steps frames or
 * game seconds and reads the transform, Image or ParticleSystem the effect drives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The effects (hit shadow scale, background line, boost gem) run over game time.
public class EffectsTests
{
    [Fact]
    public void HitShadowGrowsOnHit()
    {
        Host.Reset();
        var shadow = new GameObject("Shadow").AddComponent<HitShadowAnim>();
        Host.Run(() => shadow.Prepare());
        Host.RunFrames(3);
        // Prepare settles the shadow at scale 0.3 within three frames.
        Assert.Equal(0.3f, shadow.transform.localScale.x, 4);
        Host.Run(() => shadow.ActiveAnim());
        Host.RunFrames(2);
        // Two frames after ActiveAnim the scale is 0.408, and ten frames later it is 0.57, with z
        // left at 1.
        Assert.Equal(0.408f, shadow.transform.localScale.x, 4);
        Host.RunFrames(10);
        Assert.Equal(0.57f, shadow.transform.localScale.y, 4);
        Assert.Equal(1f, shadow.transform.localScale.z);
    }

    [Fact]
    public void BackgroundLineShrinksToZero()
    {
        Host.Reset();
        // The line changes the Image's color and width, so the object is built with one.
        var line = new GameObject("Line", typeof(RectTransform), typeof(Image)).AddComponent<BackgroundLine>();
        Host.Frame();
        // The line is moved far off first, so the checks show that RunAnimation set the position.
        line.transform.localPosition = Vector3.one * 999;
        Host.Run(() => line.RunAnimation());
        Image image = line.GetComponent<Image>();
        // moved to a random x on the 480 wide screen, y 0
        Assert.InRange(line.transform.localPosition.x, -240f, 240f);
        Assert.Equal(0f, line.transform.localPosition.y);
        Assert.Equal(15f / 255, image.color.a, 4);
        var widths = new List<float>();
        for (int i = 0; i < 100; i++) { Host.Frame(); widths.Add(image.rectTransform.sizeDelta.x); }
        Assert.Contains(widths, w => w > 0);
        // Each width may not exceed the one before, except right after a zero width.
        for (int i = 1; i < widths.Count; i++) Assert.True(widths[i] <= widths[i - 1] || widths[i - 1] == 0);
        Assert.Equal(0f, widths[99]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BoostGemPlaysThenRecycles()
    {
        Host.Reset();
        var go = new GameObject("Gem");
        ParticleSystem particle = go.AddComponent<ParticleSystem>();
        var gem = go.AddComponent<BoostGemEffect>();
        Host.Run(() => gem.Init());
        Assert.True(particle.isPlaying);
        // The gem is still active 0.1 s before the particle duration ends and gone 0.1 s after, so
        // it deactivates itself once the effect is done.
        Host.RunSeconds(particle.main.duration - 0.1f);
        Assert.True(go.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.False(go.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
