/*
 * Keeps saved values as a list of keyed entries that are matched by linear search on key. The
 * static accessors always work on SaveManager.instance.currentData, so they need SaveManager to be
 * registered and its data loaded. Reading a key that is not there adds a new entry for it. The
 * setters change the store only when the value differs, and by default they then write the whole
 * store through SaveManager.Save.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveGameData
{
    #region Constructor
    public SaveGameData()
    {
        entries = new List<SaveGameEntry>();
    }
    #endregion
    #region Save Data
    public List<SaveGameEntry> entries;

    public static SaveGameData instance
    {
        get
        {
            return SaveManager.instance.currentData;
        }
    }

    /// <summary>
    /// Looks up the first entry whose key matches, so a plain read can still grow the list.
    /// </summary>
    public SaveGameEntry GetSaveEntry(string key)
    {
        foreach (SaveGameEntry save in entries)
        {
            if (save.key == key)
            {
                return save;
            }
        }
        var newSave = new SaveGameEntry(key);
        entries.Add(newSave);
        return newSave;
    }

    /// <summary>
    /// Unlike GetSaveEntry, this never adds an entry, so it can test for a key without side
    /// effects.
    /// </summary>
    public static bool HasEntry(string key)
    {
        foreach (SaveGameEntry entry in instance.entries)
        {
            if (entry.key == key)
            {
                return true;
            }
        }
        return false;
    }

    public static bool GetBoolValue(string key)
    {
        return instance.GetSaveEntry(key).boolValue;
    }

    public static void SetBoolValue(string key, bool value, bool autoSave = true)
    {
        // GetBoolValue adds a missing entry here, and the save runs only when the stored boolValue
        // differs from value.
        if (GetBoolValue(key) != value)
        {
            instance.GetSaveEntry(key).boolValue = value;

            if (autoSave)
            {
                SaveManager.Save(key);
            }
        }
    }

    public static int GetIntValue(string key)
    {
        return instance.GetSaveEntry(key).intValue;
    }

    public static void SetIntValue(string key, int value, bool autoSave = true)
    {
        // HasEntry runs first because GetIntValue would add the missing entry. A new key is
        // therefore always written and saved, even when value equals the new entry's intValue.
        if (!HasEntry(key) || GetIntValue(key) != value)
        {
            instance.GetSaveEntry(key).intValue = value;

            if (autoSave)
            {
                SaveManager.Save(key);
            }
        }
    }
    #endregion
}
