/*
 * Stores saves as files under Application.persistentDataPath. Each slot is a BinaryFormatter image
 * of SaveGameData in savegame{slot}.save. Loading goes through SaveGameDataBinder, which accepts
 * only the type names in validTypes. Other methods read and write plain text files at the paths
 * given by the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class StandaloneSaveSystem : ISaveSystem
{
    public string PersistentDataPath {
        get {
            return Application.persistentDataPath;
        }
    }

    public void SaveToSlot (int slot, SaveGameData saveGameData) {
        // File.Create replaces any existing file for the slot.
        using (FileStream fileStream = File.Create (GetSavePath (slot))) {
            new BinaryFormatter().Serialize(fileStream, saveGameData);
        }
    }

    public void SaveFile (string path, string data) {
        File.WriteAllText (path, data);
    }

    /// <summary>
    /// A missing file gives a new empty SaveGameData. Exceptions from opening or deserializing are
    /// not caught here.
    /// </summary>
    public SaveGameData LoadSlot (int slot) {
        var savePath = GetSavePath (slot);
        if (File.Exists (savePath)) {
            Debug.Log ("loading from " + savePath);
            using (FileStream fileStream = File.Open (savePath, FileMode.Open))
            {
                var formatter = new BinaryFormatter();
                formatter.Binder = new SaveGameDataBinder();
                var savedGame = (SaveGameData ) formatter.Deserialize(fileStream);
                Debug.Log("sucessfully loaded savegame data from " + savePath);
                return savedGame;
            }
        } else {
            Debug.Log ("savefile doesn't exist. didn't load any data");
            return new SaveGameData();
        }
    }

    public string LoadFile (string path) {
        return File.ReadAllText (path);
    }

    public bool DoesFileExist (int slot) {
        return File.Exists (GetSavePath (slot));
    }

    public bool DoesFileExist (string path) {
        return File.Exists (path);
    }


    public DateTime GetDateTime (int slot) {
        DateTime lastWriteTime = new DateTime ();
        try {
            lastWriteTime = File.GetLastWriteTime (GetSavePath (slot));
        } catch (System.Exception) {
            Debug.Log ("could not get correct date, possibly due to timezone errors");
        }
        return lastWriteTime;
    }

    public void DeleteSaveFile (int slot) {
        File.Delete (GetSavePath (slot));
    }

    public void Cleanup () { }

    #region Private Methods
    private string GetSavePath(int slot)
    {
        // Example: slot 2 gives "<persistentDataPath>/savegame2.save".
        return Application.persistentDataPath + "/savegame" + slot + ".save";
    }
    #endregion

    #region SaveGameDataBinder
    /// <summary>
    /// Names are compared as exact strings. The generic list entry includes the full
    /// assembly-qualified name of SaveGameEntry, so it matches only that form.
    /// </summary>
    private static string[] validTypes = {
        "SaveGameData",
        "SaveGameEntry",
        "System.Collections.Generic.List`1[[SaveGameEntry, Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]]"
    };
    public class SaveGameDataBinder: SerializationBinder
    {
        /// <summary>
        /// A name not in the list is logged and bound to object. A listed name is resolved with
        /// Type.GetType on "typeName, assemblyName".
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            bool foundType = false;
            foreach(var validType in validTypes) {
                if(typeName == validType) {
                    foundType = true;
                }
            }

            if(!foundType) {
                Debug.LogError("bad save file type " + typeName);
                return typeof(object);
            }

            return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
        }
    }
    #endregion
}
