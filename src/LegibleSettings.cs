/*
 * Two localised two-option text style settings. LegibleFontSetting applies only once the goal
 * manager is ready, refreshing goal text and raising the preference event.
 * LegibleSettingsFontSetting calls the language-change hook and then raises the event.
 */
using UnityEngine;
using Rewired;
using Rewired.UI.ControlMapper;

public class LegibleFontSetting : SettingInfo
{
    /// <summary>
    /// Option indices in Options order: 0 is the cursive label and 1 the sans-serif one.
    /// </summary>
    public const int CURSIVE = 0;
    public const int PLAIN = 1;

    public LegibleFontSetting()
    {
        Label = "SETTING_LEGIBLETEXT";
        Options = new string[] { "SETTING_CURSIVE", "SETTING_SANSSERIF" };
        LocaliseOptions = true;
        _defaultValue = CURSIVE;
        // Loads the stored value but, unlike the camera focus setting, does not apply it here.
        Load();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Apply()
    {
        // Before the goal manager is ready, Apply does nothing at all, and
        // OnPreferenceChangedEvent is not raised either.
        if (GameManager.IsGoalManagerReady)
        {
            Debug.Log("setting legible fonts to: " + Value);
            GoalManager.RefreshGoalText();
            if (OnPreferenceChangedEvent != null) OnPreferenceChangedEvent();
        }
    }
}

public class LegibleSettingsFontSetting : SettingInfo
{
    public const int ITALICS = 0;
    public const int PLAIN = 1;

    public LegibleSettingsFontSetting()
    {
        Label = "SETTING_LEGIBLESETTINGSTEXT";
        Options = new string[] { "SETTING_ITALICS", "SETTING_SANSSERIF" };
        LocaliseOptions = true;
        _defaultValue = ITALICS;
        Load();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Apply()
    {
        // we need the menu to know if it has to localise itself again now
        LocalizationManager.OnLanguageChange();
        if (OnPreferenceChangedEvent != null) OnPreferenceChangedEvent();
    }
}
