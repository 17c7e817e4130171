using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BaseSceneTests
{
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
