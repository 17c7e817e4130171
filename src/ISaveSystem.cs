/*
 * Storage contract for numbered save slots and for files at arbitrary paths, with existence
 * checks, slot timestamps, deletion and cleanup.
 */
using System;

public interface ISaveSystem
{
    string PersistentDataPath { get; }
    
    void SaveToSlot(int slot, SaveGameData saveGameData);
    void SaveFile(string path, string data);

    SaveGameData LoadSlot(int slot);
    string LoadFile(string path);

    bool DoesFileExist(int slot);
    bool DoesFileExist(string path);
    
    DateTime GetDateTime(int slot);
    
    void DeleteSaveFile(int slot);
    
    void Cleanup();
}
