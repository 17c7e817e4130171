/*
 * Gives static access to the save data of the current slot and to file helpers. Each call is
 * passed to an ISaveSystem that Awake creates. Calls reach the instance through
 * BaseManager.instance.saveManager, which Awake sets, so every static member needs Awake to have
 * run first. SetSlot swaps the whole in-memory SaveGameData for the one loaded from the chosen
 * slot. Save then writes that object back to currentSlot.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
public class SaveManager : MonoBehaviour
{
  #region Properties
  public static string PersistentDataPath {
    get {
      return instance.saveSystem.PersistentDataPath;
    }
  }
  public static SaveManager instance
  {
    get
    {
      return BaseManager.instance.saveManager;
    }
  }
  #endregion
  #region Public Functions

  /// <summary>
  /// currentSlot is set before loading, so later Save calls go to this slot. If no save file
  /// exists, currentData becomes an empty SaveGameData.
  /// </summary>
  public static void SetSlot (int slot)
  {
    instance.currentSlot = slot;
    instance.currentData = instance.saveSystem.LoadSlot (slot);
  }

  /// <summary>
  /// Deletes only the slot's file. currentData in memory keeps its entries, and the next Save
  /// writes them again.
  /// </summary>
  public static void ClearSlot (int slot) {
    DeleteSaveFile (slot);
  }

  public static void SaveFile (string path, string data) {
    instance.saveSystem.SaveFile (path, data);
  }

  public static string LoadFile (string path) {
    return instance.saveSystem.LoadFile (path);
  }  

  public static bool DoesFileExist (int slot) {
    return instance.saveSystem.DoesFileExist (slot);
  }

  public static bool DoesFileExist (string path) {
    return instance.saveSystem.DoesFileExist (path);
  }

  public static DateTime GetDateTime (int slot) {
    return instance.saveSystem.GetDateTime (slot);
  }

  public static void DeleteSaveFile (int slot) {
    instance.saveSystem.DeleteSaveFile (slot);
  }

  public void Awake()
  {
    // Registers this component so that the static instance property resolves to it.
    BaseManager.instance.saveManager = this;
    currentData = new SaveGameData();
    saveSystem = CreateSaveSystem ();
  }

  public void ClearCurrentFileFromEditor()
  {
    currentData = new SaveGameData();
    // The string is used only in the log message.
    Save("cleared save");
  }
  #endregion

  /// <summary>
  /// SaveTimePlayed runs before the write. The whole currentData object is written to the current
  /// slot, not just the entry named by changedKey.
  /// </summary>
  public static void Save(string changedKey)
  {
    GameManager.SaveTimePlayed();
    instance.saveSystem.SaveToSlot(instance.currentSlot, instance.currentData);
    Debug.Log("saved due to " + changedKey + " Total play time (minutes): " + GameManager.GetMinutesPlayed());
  }

  [HideInInspector]
  public SaveGameData currentData;
  public int currentSlot;
  private ISaveSystem saveSystem;

  private static ISaveSystem CreateSaveSystem () {
    return new StandaloneSaveSystem();
  }

  /// <summary>
  /// Lets the save system release its resources; StandaloneSaveSystem's Cleanup does nothing.
  /// </summary>
  private void OnDestroy() {
    saveSystem.Cleanup ();
  }
}
