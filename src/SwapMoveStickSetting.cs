/*
 * Per-controller setting that chooses whether a joystick moves with its left stick or its right
 * stick. Values are kept in a dictionary keyed by the save name RebindDataManager builds from a
 * controller and a player. Each pair is saved as its own preference under saveLabel plus that key.
 * Load goes through every joystick owned by a player, loading and then applying each one. Newly
 * assigned controllers arrive through the static onControllerAssigned hook, which each instance
 * joins in its constructor. Applying enables or disables three Rewired map categories on that
 * controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;


public class SwapMoveStickSetting : SettingInfo
{
    public const int LEFT_STICK_OPTION = 0;
    public const int RIGHT_STICK_OPTION = 1;
    /// <summary>
    /// Static, so the handler of every subscribed instance runs on each call to
    /// PerformControllerAssigned.
    /// </summary>
    public static Action<Controller, Player> onControllerAssigned;

    /// <summary>
    /// Maps a controller-player save name to its option value; GetValue reads a pair with no entry
    /// as the default.
    /// </summary>
    Dictionary<string, int> hardwareSwapDictionary = new Dictionary<string, int>();

    public SwapMoveStickSetting()
    {
        Label = "REBIND_MOVE_STICK";
        Options = new string[] { "REBIND_LEFT_STICK", "REBIND_RIGHT_STICK" };
        LocaliseOptions = true;
        _defaultValue = LEFT_STICK_OPTION;

        onControllerAssigned += OnControllerAssigned;
        Load();
    }

    ~SwapMoveStickSetting()
    {
        onControllerAssigned -= OnControllerAssigned;
    }

    public void SetValue(Controller controller, Player player, int value)
    {
        string deviceStringID = RebindDataManager.GetControllerPlayerSaveName(controller, player);
        SetValue(deviceStringID, value);
    }

    /// <summary>
    /// Inserts or overwrites the value; nothing is saved until Save runs.
    /// </summary>
    public void SetValue(string saveName, int value)
    {
        if (hardwareSwapDictionary.ContainsKey(saveName)) hardwareSwapDictionary[saveName] = value;
        else hardwareSwapDictionary.Add(saveName, value);
    }

    public int GetValue(Controller controller, Player player)
    {
        string deviceStringID = RebindDataManager.GetControllerPlayerSaveName(controller, player);
        if (hardwareSwapDictionary.ContainsKey(deviceStringID)) return hardwareSwapDictionary[deviceStringID];
        // A pair with no entry falls back to _defaultValue, which is the left stick.
        return _defaultValue;
    }

    public void ManualApply()
    {
        // Reapplies the stored values to each joystick owned by a player, then raises the
        // preference event; a null joystick list returns before the event.
        Controller[] joysticks = ReInput.controllers.GetControllers(ControllerType.Joystick);
        if (joysticks == null) return;
        for (int i = 0; i < joysticks.Length; ++i)
        {
            if (joysticks[i] == null) continue;
            // A joystick listed by several players is applied once for each player that owns it.
            for (int j = 0; j < BaseManager.instance.players.Count; ++j)
            {
                Player player = BaseManager.instance.players[j];
                if (!player.controllers.ContainsController(joysticks[i])) continue;
                ApplyToController(joysticks[i], player);
            }
        }
        if (OnPreferenceChangedEvent != null) OnPreferenceChangedEvent();
    }

    public void ResetToDefault(Controller controller, Player player)
    {
        // Stores the default for this pair and reapplies all joysticks, but does not save.
        if (controller == null) return;
        SetValue(controller, player, _defaultValue);
        ManualApply();
    }

    public override void Save()
    {
        // Writes one preference per known pair: with saveLabel "S" and key "K", the value is
        // stored under "SK".
        foreach (KeyValuePair<string, int> kvPair in hardwareSwapDictionary)
        {
            SettingsWardrobe.SavePreference(saveLabel + kvPair.Key, kvPair.Value);
            Debug.Log("Saving right left stick vlaues for " + kvPair.Key + " to " + kvPair.Value);
        }
    }

    public override void Load()
    {
        // Replaces the single-value load with one value per owned joystick, each applied as soon
        // as it is loaded.
        Controller[] joysticks = ReInput.controllers.GetControllers(ControllerType.Joystick);

        if (joysticks == null) return;
        for (int i = 0; i < joysticks.Length; ++i)
        {
            if (joysticks[i] == null) continue;
            for (int j = 0; j < BaseManager.instance.players.Count; ++j)
            {
                Player player = BaseManager.instance.players[j];
                if (!player.controllers.ContainsController(joysticks[i])) continue;
                Load(RebindDataManager.GetControllerPlayerSaveName(joysticks[i], player));
                ApplyToController(joysticks[i], player);
            }
        }
    }

    public void Load(string saveName)
    {
        // A missing preference reads as _defaultValue, and that value is also stored in the
        // dictionary.
        int savedValue = SettingsWardrobe.LoadPreference(saveLabel + saveName, _defaultValue);
        SetValue(saveName, savedValue);
    }

    public static void PerformControllerAssigned(Controller controller, Player player)
    {
        if (onControllerAssigned != null) onControllerAssigned(controller, player);
    }

    public void OnControllerAssigned(Controller controller, Player player)
    {
        // Controllers that are not joysticks, such as a keyboard or mouse, are ignored.
        if (controller.type != ControllerType.Joystick) return;
        Load(RebindDataManager.GetControllerPlayerSaveName(controller, player));
        ApplyToController(controller, player);
    }

    /// <summary>
    /// The moveStickL map category is enabled exactly when uiRStick and moveStickR are disabled, and
    /// the reverse, depending on whether the right stick was chosen.
    /// </summary>
    void ApplyToController(Controller controller, Player player)
    {
        // Any stored value other than RIGHT_STICK_OPTION counts as the left stick.
        bool useRightStick = GetValue(controller, player) == RIGHT_STICK_OPTION;
        var map = player.controllers.maps;
        map.SetMapsEnabled(useRightStick, controller, RewiredConsts.Category.uiRStick);
        map.SetMapsEnabled(!useRightStick, controller, RewiredConsts.Category.moveStickL);
        map.SetMapsEnabled(useRightStick, controller, RewiredConsts.Category.moveStickR);
    }
}
