using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SlotIsWrittenAndLoadedBackAndAnEmptySlotLoadsEmpty()
    {
        string dir = Scene.Boot();
        Scene.Add<GameManager>("GameManager");
        SaveManager.SetSlot(1);

        SaveGameData.SetIntValue("apples", 7, autoSave: false);
        SaveGameData.SetBoolValue("goalDone", true);

        Assert.True(File.Exists(Path.Combine(dir, "savegame1.save")));
        Scene.Restart(dir);
        SaveManager.SetSlot(1);
        Assert.Equal(7, SaveGameData.GetIntValue("apples"));
        Assert.True(SaveGameData.GetBoolValue("goalDone"));
        Assert.Contains(Debug.lines, l => l.StartsWith("sucessfully loaded savegame data"));

        SaveManager.SetSlot(2);
        Assert.Empty(SaveManager.instance.currentData.entries);
        Assert.Contains(Debug.lines, l => l == "savefile doesn't exist. didn't load any data");
    }
}
