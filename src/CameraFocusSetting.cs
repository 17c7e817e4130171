/*
 * A localised two-option camera focus setting, defaulting to 0, that loads and applies its stored
 * value when constructed.
 */
using UnityEngine;
using Rewired;
using Rewired.UI.ControlMapper;

public class CameraFocusSetting : SettingInfo
{
    public CameraFocusSetting()
    {
        Label = "SETTING_CAMERAFOCUS";
        Options = new string[] { "SETTING_GOOSEANDPEOPLE", "SETTING_GOOSEONLY" };
        LocaliseOptions = true;
        _defaultValue = 0;
        Load();
        Apply();
    }
}
