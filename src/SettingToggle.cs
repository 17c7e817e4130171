/*
 * Small SettingInfo subclasses that differ only in label, option set and default. The toggle,
 * vibration and icon settings load and apply their stored value on construction, while
 * RebindPlayerSetting only sets its options and default.
 */
using UnityEngine;
using Rewired;
using Rewired.UI.ControlMapper;

public class ToggleSetting : SettingInfo
{
    public ToggleSetting(string label, int defaultValue = 0, int specificToPlayer = 0)
    {
        Label = label;
        this.specificToPlayer = specificToPlayer;
        SetToggleOptions();
        _defaultValue = defaultValue;
        Load();
        Apply();
    }
}

public class RebindPlayerSetting : SettingInfo
{
    public RebindPlayerSetting(string label, int defaultValue = 0, int specificToPlayer = 0)
    {
        Label = label;
        this.specificToPlayer = specificToPlayer;
        // This constructor neither loads nor applies a stored value.
        SetRebindPlayerOptions();
        _defaultValue = defaultValue;
    }
}

public class VibrationSetting : SettingInfo
{
    public VibrationSetting()
    {
        Label = "SETTING_VIBRATION_TOGGLE";
        SetOnOffOptions();
        // Vibration defaults to on, while the icon setting below defaults to off.
        _defaultValue = ONOFF_OPTION_ON;
        Load();
        Apply();
    }
}

public class IconSetting : SettingInfo
{
    public IconSetting()
    {
        Label = "SETTING_ICON";
        SetOnOffOptions();
        // Defaults to off and applies the loaded value immediately.
        _defaultValue = ONOFF_OPTION_OFF;
        Load();
        Apply();
    }
}
