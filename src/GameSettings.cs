/*
 * Settings asset holding developer, demo and audio switches. The active settings are whatever
 * BaseManager.instance.gameSettings references, reached through currentSettings. Other classes
 * read them: allowCheats gates GameSpeedManager, isInExhibitionMode brings fresh save data and the
 * idle restart, and overrideSpawnWithThis replaces normal spawn placement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "GooseData/GameSettings", order = 1)]
public class GameSettings : ScriptableObject {
    public GoalListArea spawnArea;
    public static GameSettings currentSettings {
        get {
            return BaseManager.instance.gameSettings;
        }
    }

    [Header("Dev")]
    public bool allowCheats;
    public bool teleportMustBePrimed;
    public bool wingsHaltTether;
    [ManagedReferenceName]
    public string overrideSpawnWithThis;
    public bool showFPS;
    public bool unhideGoalsAfterOne;
    public bool defaultToMultiplayer;
    public bool forceXboxUserPrompts;
    [Header("Demo")]
    public bool isInExhibitionMode;
    public SceneList.SceneSet sceneSet;


    [Header("Audio")]
    public bool musicOn;
    public bool playFallbackSounds;
    public bool mutePropSounds;
    public bool muteFootsteps;
    public bool muteHonks;
    public bool logFallbackSounds;
    public bool legacySoundsStartMuted;


    /// <summary>
    /// Project-relative path of the settings asset.
    /// </summary>
    public static string mainAssetPath = "Assets/Data/GameSettings.asset";
}
