/*
 * Drives the language choice through the settings screen and checks that the visible texts follow
 * it: the settings rows, the selection list's active mark and label colour, and the leaderboard
 * texts. OpenSelection must run before any Items path is looked up, because the language window is
 * cloned only when the settings language row is tapped. The test then restarts on the same data to
 * show the choice is kept. Finally it restarts on two new data folders with a device language to
 * show the fallback.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The language choice switches the dictionary, and the listeners and LocalizedText refresh.
public class LanguageTests
{
    const string Settings = "HomeManager/SettingList/Scroll View/Viewport/Content/", Items = "TopBar/OverlayCanvas/LanguageSelection(Clone)/Window/List/";

    /// <summary>
    /// Two frames run after each tap before the next lookup or screen check reads the scene.
    /// </summary>
    static void Tap(string path) { GameFixture.Tap(GameObject.Find(path).transform); Host.RunFrames(2); }

    static void OpenSelection()
    {
        Host.Run(() => GameObject.Find("HomeManager").SendMessage("ShowSettings"));
        Tap(Settings + "Language");
    }

    [Fact]
    public void ChoosingALanguageChangesTheTexts()
    {
        string data = GameFixture.StartHome();
        OpenSelection();
        Assert.Contains(Settings + "Language/Value: English", Scenes.Screen());
        Assert.NotNull(GameObject.Find(Items + "English/Active"));
        Tap(Items + "Spanish");
        Assert.Equal("Spanish", Configuration.GetLanguageID());
        Assert.NotNull(GameObject.Find(Items + "Spanish/Active"));
        // After the switch, the English row that is no longer chosen has a label colour of (0.2,
        // 0.2, 0.2, 1).
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), GameObject.Find(Items + "English/LangText").GetComponent<Text>().color);
        Assert.Contains(Settings + "Language/Value: Español", Scenes.Screen());
        Assert.Contains(Settings + "Sound/Text: SÍ", Scenes.Screen());
        Assert.StartsWith("Inicia sesión", LeaderBoardUI.instance.titleText.text);
        Assert.Equal("Consigue 20 diamantes gratis", LeaderBoardUI.instance.diamondText.text);

        // the choice is kept; choosing English again switches back
        GameFixture.Restart(data);
        Assert.Contains("HomeManager/Home/Level: Nivel 1", Scenes.Screen());
        OpenSelection();
        Assert.NotNull(GameObject.Find(Items + "Spanish/Active"));
        Tap(Items + "English");
        Assert.Contains(Settings + "Sound/Text: ON", Scenes.Screen());
        Assert.Contains(Settings + "Language/Value: English", Scenes.Screen());

        // with no choice the device's language is used, English when it has no column
        GameFixture.Restart(data + "-es", SystemLanguage.Spanish);
        Assert.Contains("HomeManager/Home/Level: Nivel 1", Scenes.Screen());
        // The "-de" folder is separate from the "-es" one, so neither holds a stored choice and
        // only the device language decides; German has no column, so the English text appears.
        GameFixture.Restart(data + "-de", SystemLanguage.German);
        Assert.Contains("HomeManager/Home/Level: Level 1", Scenes.Screen());
        Assert.Empty(Host.Errors);
    }
}
