/*
 * Models a user setting as an integer Value that indexes an Options array of labels. Apply pushes
 * the value into the game and fires OnPreferenceChangedEvent, while Load and Save move it through
 * SettingsWardrobe under a key that gains a player-two prefix for per-player settings. The base
 * class serves plain settings, and subclasses override Apply to drive the screen mode, display
 * resolution, quality level, FMOD bus volumes or the localization language; each of these
 * overrides fires the event only when the game state actually changed. Fullscreen, resolution and
 * quality read their starting value from the engine and make Save, Load and ResetToDefault do
 * nothing, while volume and language load a stored value and apply it in their constructors.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class SettingInfo
{
    /// <summary>
    /// Value restored by ResetToDefault, and the fallback that Load passes to LoadPreference.
    /// </summary>
    protected int _defaultValue = 0;

    public string Label { get; protected set; }
    public bool LocaliseLabel { get; protected set; }

    public virtual int Value { get; set; }
    /// <summary>
    /// Any nonzero value reads as true through the base IntToBool.
    /// </summary>
    public bool BoolValue { get { return IntToBool(Value); } }
    public string[] Options { get; protected set; }
    public bool LocaliseOptions { get; protected set; }

    public System.Action OnPreferenceChangedEvent { get; set; }

    /// <summary>
    /// Only the value 1 changes the storage key; any other value uses the bare Label.
    /// </summary>
    public int specificToPlayer { get; set; }

    /// <summary>
    /// These are option indices, so ON comes first: SetOnOffOptions puts "SETTING_ON" at index 0.
    /// </summary>
    public const int ONOFF_OPTION_OFF = 1;
    public const int ONOFF_OPTION_ON = 0;

    public const int TOGGLE_OPTION_HOLD = 0;
    public const int TOGGLE_OPTION_TOGGLE = 1;

    public const string P2saveString = "P2_";
    public string saveLabel
    {
        get
        {
            if (specificToPlayer == 1)
            {
                // Important that saveLabel isn't something the user could ever type into their game, so it must be a build-in string
                return P2saveString + Label;
            }
            else
            {
                return Label;
            }
        }
    }

    public virtual void Apply()
    {
        OnPreferenceChangedEvent?.Invoke();
    }

    /// <summary>
    /// Overwrites Value without calling Apply; callers apply separately, as VolumeSetting and
    /// LanguageSetting do right after Load.
    /// </summary>
    public virtual void Load()
    {
        Value = SettingsWardrobe.LoadPreference(saveLabel, _defaultValue);
    }
    public virtual void Save()
    {
        SettingsWardrobe.SavePreference(saveLabel, Value);
    }

    public virtual int BoolToInt(bool b)
    {
        return b ? 1 : 0;
    }

    public virtual bool IntToBool(int i)
    {
        if (i == 0)
        {
            return false;
        }
        // Values other than 0 and 1 are logged but still treated as true; for example, 2 gives
        // true with a warning.
        if (i != 1)
        {
            Debug.LogWarning("Attempting to cast int to bool where int is not 0 or 1: " + i.ToString());
        }
        return true;
    }

    public virtual bool ResetToDefault()
    {
        // Applies only when the value actually differs, and the return value tells the caller
        // whether anything changed.
        if (Value != _defaultValue)
        {
            Value = _defaultValue;
            Apply();
            return true;
        }
        return false;
    }

    protected void SetNumberOptions(int min = 0, int max = 9)
    {
        // Builds one label per number from min to max inclusive, each padded with dashes to max +
        // 1 characters so the digit's position shows the level; for min 0 and max 9, the value 3
        // becomes "---3" and then "---3------".
        Options = new string[max - min + 1];
        for (int i = min; i <= max; i++)
        {
            string text = i.ToString();
            text = text.PadLeft(i - min + 1, '-');
            text = text.PadRight(max + 1, '-');
            Options[i - min] = text;
        }
        // Number labels are shown as they are rather than looked up as localization keys.
        LocaliseOptions = false;
    }

    protected void SetToggleOptions()
    {
        Options = new string[2];
        Options[TOGGLE_OPTION_HOLD] = "SETTING_HOLD";
        Options[TOGGLE_OPTION_TOGGLE] = "SETTING_TOGGLE";
        LocaliseOptions = true;
    }

    protected void SetRebindPlayerOptions()
    {
        Options = new string[2];
        Options[0] = "READYMENU_P1";
        Options[1] = "READYMENU_P2";
        LocaliseOptions = true;
    }

    protected void SetOnOffOptions()
    {
        Options = new string[2];
        Options[ONOFF_OPTION_ON] = "SETTING_ON";
        Options[ONOFF_OPTION_OFF] = "SETTING_OFF";
        LocaliseOptions = true;
    }

    protected void SetVolume(int volumeOutOfNine, string busString)
    {
        // Maps the 0 to 9 scale linearly onto 0 to 1; for example, 6 becomes about 0.667.
        float newVolume = volumeOutOfNine / 9f;
        var bus = RuntimeManager.GetBus(busString);
        bus.setVolume(newVolume);
    }
    public int GetVolume(string busName)
    {
        var bus = RuntimeManager.GetBus(busName);
        float curVolume, final;
        bus.getVolume(out curVolume, out final);
        // Inverts SetVolume by rounding, so 0.667 times 9 rounds back to 6; VolumeSetting.Apply
        // compares values on this scale.
        return Mathf.RoundToInt(curVolume * 9f);
    }
}

#region Specific implementations of SettingInfo. Most basic SettingInfos can be handled by creating a new instance of SettingInfo in settingswardrobe

/// <summary>
/// Mirrors the current screen mode, storing index 0 for fullscreen and 1 for windowed to match the
/// on/off option order.
/// </summary>
public class FullScreenSetting : SettingInfo
{
    private const int FULLSCREEN_ON = 0;
    private const int FULLSCREEN_OFF = 1;

    public FullScreenSetting()
    {
        this.Label = "SETTING_FULLSCREEN";
        // Runs the override below, so a fullscreen start gives 0 and a windowed start gives 1.
        _defaultValue = BoolToInt(Screen.fullScreen);
        Value = _defaultValue;
        SetOnOffOptions();
    }

    public override void Apply()
    {
        // bool will be whether the setting is full screen.

        bool fullScreen = Value == FULLSCREEN_ON;

        // Does nothing, including firing the event, when the screen already matches the setting.
        if (Screen.fullScreen != fullScreen)
        {

            // BEWARE: DO NOT USE Screen.fullScreen = fullscreen;
            // This is deprecated and will sometimes crash the game depending on transitions between fullscreen modes

            if (fullScreen)
            {
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            }
            else
            {
                Screen.fullScreenMode = FullScreenMode.Windowed;
            }

            OnPreferenceChangedEvent?.Invoke();
        }
    }

    /// <summary>
    /// Reads Value rather than i, so BoolValue is true exactly when Value is 0.
    /// </summary>
    public override bool IntToBool(int i)
    {
        return Value == FULLSCREEN_ON;
    }
    public override int BoolToInt(bool b)
    {
        return b ? FULLSCREEN_ON : FULLSCREEN_OFF;
    }

    // Fullscreen is on display externally, and a change of resolution settings is automatically triggered by the SettingMenu
    // Therefore it would be incorrect to save/load or reset the value, as it should always simply update to reflect the actual worldstate

    public override void Save()
    {
    }

    public override void Load()
    {
    }

    public override bool ResetToDefault()
    {
        return false;
    }
}

/// <summary>
/// Lists the distinct display sizes as options and keeps Value pointing at the one nearest the
/// current screen size.
/// </summary>
public class ResolutionSetting : SettingInfo
{
    /// <summary>
    /// Static snapshot of Screen.resolutions, compared later to detect that the display list has
    /// changed.
    /// </summary>
    public static Resolution[] currentResolutionList;

    List<Resolution> resolutionOptions = new List<Resolution>();

    public ResolutionSetting()
    {
        Label = "SETTING_RESOLUTION";
        currentResolutionList = Screen.resolutions;
        UpdateResolutionsAndValue();
        _defaultValue = Value;
        LocaliseOptions = false;
    }

    /// <summary>
    /// Returns true and rebuilds the options when the resolutions differ from the snapshot in count
    /// or in any width or height; refresh rates are not compared.
    /// </summary>
    public bool CheckForExternallyChangedDisplayResolution()
    {
        // Resolves to the private array overload below, which is more specific than object.Equals.
        if (Equals(currentResolutionList, Screen.resolutions))
        {
            return false;
        }

        currentResolutionList = Screen.resolutions;

        UpdateResolutionsAndValue();

        return true;
    }

    private void UpdateResolutionsAndValue()
    {
        resolutionOptions.Clear();


        Resolution lastAdded = new Resolution();
        int resolutionCount = 0;
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Only adjacent entries with the same size are merged, so entries that differ only in
            // refresh rate become one option when they sit next to each other. lastAdded starts at
            // 0 by 0, so the first entry is always added unless it is itself 0 by 0.
            if (lastAdded.height != Screen.resolutions[i].height || lastAdded.width != Screen.resolutions[i].width)
            {
                lastAdded = Screen.resolutions[i];
                resolutionOptions.Add(lastAdded);
                resolutionCount++;
            }
        }
        Options = new string[resolutionOptions.Count];
        for (int i = 0; i < resolutionOptions.Count; i++)
        {
            Options[i] = resolutionOptions[i].width + " × " + resolutionOptions[i].height;
        }

        // Value is recomputed from the actual screen rather than kept, so a resolution changed
        // outside the menu shows up in it.
        Value = GetResolutionIndexClosestToActualResolution(resolutionOptions);
    }

    private bool Equals(Resolution[] list1, Resolution[] list2)
    {
        if (list1.Length != list2.Length)
            return false;

        for (int i = 0; i < list1.Length; i++)
        {
            if (list1[i].width != list2[i].width || list1[i].height != list2[i].height)
            {
                return false;
            }
        }
        return true;
    }

    private int GetResolutionIndexClosestToActualResolution(List<Resolution> resolutions)
    {
        int returnValue = 0;
        // Distance is the sum of the width and height differences; with options 1280×720 and
        // 1920×1080 on a 1920×1080 screen, the costs are 1000 and 0, giving index 1.
        float dif = Mathf.Abs(resolutions[0].width - Screen.width) + Mathf.Abs(resolutions[0].height - Screen.height);
        for (int i = 1; i < resolutions.Count; i++)
        {
            float newDif = Mathf.Abs(resolutions[i].width - Screen.width) + Mathf.Abs(resolutions[i].height - Screen.height);
            // Using <= lets a later option win a tie, so among equally distant sizes the last one
            // listed is chosen.
            if (newDif <= dif)
            {
                returnValue = i;
                dif = newDif;
            }
        }
        return returnValue;
    }

    public override void Apply()
    {
        if (Value >= resolutionOptions.Count || Value < 0)
        {
            Debug.LogError("Attempting to set resolution out of bounds: " + Value);
            return;
        }

        Resolution newRes = resolutionOptions[Value];
        bool fullScreen = Screen.fullScreen;
        // Before SettingsWardrobe is initialised, the current screen state stands in for the
        // fullscreen setting.
        if (SettingsWardrobe.Iniitialised)
            fullScreen = SettingsWardrobe.Instance.FullScreen.BoolValue;


        // Only a change of size calls SetResolution and fires the event; a matching size leaves
        // the mode untouched.
        if ((Screen.width != newRes.width || Screen.height != newRes.height))
        {
            // BEWARE: DO NOT USE Screen.fullScreen = fullscreen;
            // This is deprecated and will sometimes crash the game depending on transitions between fullscreen modes
            
            // Second part of BEWARE: using Screen.SetResolution(, , [isFullscreenBool]) is also deprecated, and will log much more torn textures than using the FullScreenMode Enum
            // Since I doof, I ensure that I'm always using FullScreenMode enums

            if (!fullScreen && IsMaxResolution())
            {
                // When the setting is windowed and the largest option is chosen, the
                // FullScreenWindow mode is used instead of Windowed.
                Screen.SetResolution(newRes.width, newRes.height, FullScreenMode.FullScreenWindow); // using FullScreenMode instead of bool because using fullscreenBool creates torn textures
            }
            else
            {
                Screen.SetResolution(newRes.width, newRes.height, fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
            }

            OnPreferenceChangedEvent?.Invoke();
        }
    }

    public bool IsMaxResolution()
    {
        // True when Value is the last entry, the last distinct size in Screen.resolutions order.
        return (Value == Options.Length - 1);
    }

    System.Collections.IEnumerator SetResolutionWindowedMax(Resolution resolution)
    {
        Screen.fullScreen = false;
        yield return null;
        Screen.SetResolution(resolution.width, resolution.height, false);
        yield return null;
        Screen.fullScreen = SettingsWardrobe.Instance.FullScreen.BoolValue;

        OnPreferenceChangedEvent?.Invoke();
    }

    // Same reason as full screen
    public override void Save()
    {
    }

    public override void Load()
    {
    }

    public override bool ResetToDefault()
    {
        return false;
    }
}

public class QualitySetting : SettingInfo
{
    /// <summary>
    /// Maps each option index to a Unity quality level index; for example, option 1 selects level
    /// 2.
    /// </summary>
    readonly int[] qualitySettingsTable = new int[3] { 0, 2, 5 };

    public QualitySetting()
    {
        Label = "SETTING_QUALITY";
        Options = new string[] { "SETTING_QUALITY1", "SETTING_QUALITY2", "SETTING_QUALITY3" };
        if (Options.Length != qualitySettingsTable.Length)
        {
            Debug.LogWarning("Graphics Quality Settings: Mismatch between option settings count and LUT table length");
        }
        LocaliseOptions = true;

        // after Options length is set, Value can be set from Unity quality setting
        Value = _defaultValue = GetOptionFromQuality(QualitySettings.GetQualityLevel());
    }

    public override void Apply()
    {
        var newQuality = GetQualityFromOption(Value);
        if (newQuality != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel(newQuality);
            // Post-processing is refreshed only after the level has actually changed, and before
            // listeners are notified.
            PostProcessingManager.Refresh();
            OnPreferenceChangedEvent?.Invoke();
        }
    }

    private int GetQualityFromOption(int optionValue)
    {
        optionValue = Mathf.Clamp(optionValue, 0, qualitySettingsTable.Length);
        return qualitySettingsTable[optionValue];
    }

    /// <summary>
    /// Finds the table entry nearest a Unity level, and strict &lt; keeps the earlier option on
    /// ties: level 1 is 1 away from both 0 and 2, so it maps to option 0, and level 4 maps to
    /// option 2.
    /// </summary>
    private int GetOptionFromQuality(int qualityValue)
    {
        int returnValue = 0;
        float dif = Mathf.Abs(qualitySettingsTable[returnValue] - qualityValue);
        for (int i = 1; i < qualitySettingsTable.Length; i++)
        {
            float newDif = Mathf.Abs(qualitySettingsTable[i] - qualityValue);
            if (newDif < dif)
            {
                dif = newDif;
                returnValue = i;
            }
        }
        return returnValue;
    }

    // Same reason as Fullscreen
    public override void Save()
    {
    }

    public override void Load()
    {
    }

    public override bool ResetToDefault()
    {
        return false;
    }
}

/// <summary>
/// Drives one or more FMOD buses from a single 0 to 9 setting that defaults to 9, the last option.
/// </summary>
public class VolumeSetting : SettingInfo
{
    private string[] busStrings = new string[] { "Bus:/" };

    public VolumeSetting(string label, params string[] buses)
    {
        Label = label;
        busStrings = buses;
        const int maxVolume = 9;
        SetNumberOptions(0, maxVolume);
        _defaultValue = Options.Length - 1;
        // Loading and applying here sets the buses to the stored volume as soon as the setting is
        // constructed.
        Load();
        Apply();
    }

    public override void Apply()
    {
        bool changed = false;
        for (int i = 0; i < busStrings.Length; i++)
        {
            // Each bus is compared on the 0 to 9 scale and only the ones that differ are set; the
            // event fires once if any bus changed.
            if (GetVolume(busStrings[i]) != Value)
            {
                SetVolume(Value, busStrings[i]);
                changed = true;
            }
        }
        if (changed)
        {
            OnPreferenceChangedEvent?.Invoke();
        }
    }
}

public class LanguageSetting : SettingInfo
{
    /// <summary>
    /// Stored in place of an index to mean "follow the system language"; it is never a valid
    /// Options index.
    /// </summary>
    private const int SYSTEM_LANGUAGE_OPTION = -1;
    public LanguageSetting()
    {
        Label = "SETTING_LANGUAGE";
        // The order here must match optionOrder below, because Value indexes both arrays.
        Options = new string[]
        {
            "LANGUAGE_ENGLISH",
            "LANGUAGE_SPANISH",
            "LANGUAGE_FRENCH",
            "LANGUAGE_GERMAN",
            "LANGUAGE_ITALIAN",
            "LANGUAGE_JAPANESE",
            "LANGUAGE_SIMPLIFIED_CHINESE",
            "LANGUAGE_RUSSIAN",
            "LANGUAGE_KOREAN",
            "LANGUAGE_BRAZILIAN_PORTUGUESE",
            "LANGUAGE_POLISH",
            "LANGUAGE_TURKISH",
            "LANGUAGE_CZECH",
            "LANGUAGE_DUTCH"
        };
        LocaliseOptions = true;

        // A system language missing from optionOrder falls back to English through LanguageToInt.
        _defaultValue = LanguageToInt(LocalizationManager.GetSystemLanguage());
        Load();
        Apply();
    }

    static readonly LocalizationLanguage[] optionOrder = new LocalizationLanguage[]
    {
        LocalizationLanguage.english,
        LocalizationLanguage.spanish,
        LocalizationLanguage.french,
        LocalizationLanguage.german,
        LocalizationLanguage.italian,
        LocalizationLanguage.japanese,
        LocalizationLanguage.simplifiedChinese,
        LocalizationLanguage.russian,
        LocalizationLanguage.korean,
        LocalizationLanguage.brazilianPortuguese,
        LocalizationLanguage.polish,
        LocalizationLanguage.turkish,
        LocalizationLanguage.czech,
        LocalizationLanguage.dutch
    };

    public static LocalizationLanguage IntToLanguage(int value)
    {
        // Maps -1 to English here, although Load normally replaces -1 with the system language
        // before this is reached.
        if (value.Equals(SYSTEM_LANGUAGE_OPTION))
        {
            return LocalizationLanguage.english;
        }
        return optionOrder[value];
    }

    /// <summary>
    /// Returns the index of lang in optionOrder, or the index of English when lang is not listed.
    /// </summary>
    public static int LanguageToInt(LocalizationLanguage lang)
    {
        int value = 0;
        for (int i = 0; i < optionOrder.Length; i++)
        {
            if (optionOrder[i].Equals(lang))
            {
                return i;
            }
            if (optionOrder[i].Equals(LocalizationLanguage.english))
            {
                value = i;
            }
        }
        return value;
    }

    public override void Apply()
    {
        LocalizationLanguage newLanguage = IntToLanguage(Value);
        if (LocalizationManager.GetLanguage() != newLanguage)
        {
            LocalizationManager.SetLanguage(newLanguage);
            OnPreferenceChangedEvent?.Invoke();
        }
    }

    public override void Save()
    {
        // While the system language is in use, -1 is saved instead of the index, so a later change
        // of system language is followed on the next load.
        if (LocalizationManager.UsingSystemLanguage())
        {
            SettingsWardrobe.SavePreference(saveLabel, SYSTEM_LANGUAGE_OPTION);
        }
        else
        {
            SettingsWardrobe.SavePreference(saveLabel, Value);
        }
    }

    public override void Load()
    {
        Value = SettingsWardrobe.LoadPreference(saveLabel, _defaultValue);
        // Resolves the stored marker to the system language's index, or to English when that
        // language is not listed.
        if (Value == SYSTEM_LANGUAGE_OPTION)
        {
            Value = LanguageToInt(LocalizationManager.GetSystemLanguage());
        }
    }
}

#endregion
