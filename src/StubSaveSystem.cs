/*
 * Implements ISaveSystem with no storage at all. Writes and deletes are ignored, loads return an
 * empty SaveGameData or an empty string, existence checks are false, and dates are the default
 * DateTime.
 */
using System;

public class StubSaveSystem : ISaveSystem
{
    public string PersistentDataPath {
        get {
            return "";
        }
    }

    public void SaveToSlot (int slot, SaveGameData saveGameData) { }

    public void SaveFile (string path, string data) { }

    public SaveGameData LoadSlot (int slot) {
        return new SaveGameData ();        
    }

    public string LoadFile (string path) {
        return "";
    }

    public bool DoesFileExist (int slot) {
        return false;
    }

    public bool DoesFileExist (string path) {
        return false;
    }

    public DateTime GetDateTime (int slot) {
        return new DateTime ();
    }

    public void DeleteSaveFile (int slot) {}

    public void Cleanup ()
    {
        
    }
}
