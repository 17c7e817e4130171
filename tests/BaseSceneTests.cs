using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BaseSceneTests
{
    [Fact]
    public void BootGoesFromTheSplashThroughTheMenusIntoTheWorldOnTheChosenSlot()
    {
        Scene.Boot();
        Scene.IntoWorld(slot: 1);

        Assert.Equal(1, SaveManager.instance.currentSlot);
        Assert.False(MainMenuBase.instance.gameObject.activeSelf);
        Assert.False(BaseManager.instance.isInMenu);
        Assert.Contains("loading! game world active true", Debug.lines);
        Scene.NoExceptions();

        // A second boot in the same process starts over from the splash screens.
        Scene.Boot();
        Assert.False(BaseManager.gameWorldActive);
        Scene.IntoWorld();
        Assert.Equal(0, SaveManager.instance.currentSlot);
        Scene.NoExceptions();
    }

    [Fact]
    public void SplashScreensLeftAloneOpenTheMainMenuWhenTheirClipEnds()
    {
        Scene.Boot();
        Scene.Frames(100);
        Assert.False(MainMenu.instance.enabled);

        Assert.True(Scene.FramesUntil(() => MainMenu.instance.enabled, 300));
        Assert.False(MainMenuBase.instance.splashScreenMenu.enabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void StringTablesHoldTheSameKeysAndTheChosenLanguageIsRead()
    {
        Scene.Boot();
        string folder = Path.Combine(Application.streamingAssetsPath, "StringTables");
        HashSet<string> english = Keys(Path.Combine(folder, "english.json"));
        Assert.Equal(english, Keys(Path.Combine(folder, "french.json")));
        Assert.Contains(SaveMenu.empty, english);

        Assert.Equal("Empty", LocalizationManager.GetLocalizedValue(SaveMenu.empty));
        LocalizationManager.SetLanguage(LocalizationLanguage.french);
        Assert.Equal("Vide", LocalizationManager.GetLocalizedValue(SaveMenu.empty));
        Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Error: ") || l.StartsWith("Warning: "));
    }

    static HashSet<string> Keys(string path)
    {
        HashSet<string> keys = new HashSet<string>();
        foreach (LocalizationItem item in JsonUtility.FromJson<LocalizationData>(File.ReadAllText(path)).items)
            Assert.True(keys.Add(item.key), "repeated key " + item.key);
        return keys;
    }
}
