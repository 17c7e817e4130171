/*
 * A single component holds every player setting object and gives static shortcuts that turn their
 * stored int values into yes/no answers. Awake publishes the instance. Start creates the setting
 * objects once, then raises OnPreferencesLoadedEvent. Most static getters read Instance and its
 * setting properties without a null check, so they need Start to have finished. Values are stored
 * as PlayerPrefs ints through SavePreference and LoadPreference.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class SettingsWardrobe : MonoBehaviour
{
    #region Static
    /// <summary>
    /// Gets the SettingsWardrobe. For sure not null after Awake is run.
    /// </summary>
    public static SettingsWardrobe Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// True once the preferences have been initialised in Start().
    /// </summary>
    public static bool Iniitialised { get; private set; } = false;
    /// <summary>
    /// Static convenience method for SettingsWardrobe.Instance.UseLegibleFont
    /// </summary>
    public static bool UseLegibleFont
    {
        get
        {
            // True only when the value is exactly PLAIN; any other stored value counts as not
            // legible.
            if (Instance.LegibleTodoFont.Value != LegibleFontSetting.PLAIN)
            {
                return false;
            }
            return true;
        }
    }

    public static bool UseLegibleSettingsFont
    {
        get
        {
            // The only getter that checks for null, so it returns false instead of throwing before
            // InitPreferences has run.
            if (Instance.LegibleSettingsFont == null)
            {
                return false;
            }

            if (Instance.LegibleSettingsFont.Value != LegibleSettingsFontSetting.PLAIN)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// InitPreferences creates exactly two entries, so only 0 and 1 are valid.
    /// </summary>
    public static PerPlayerSetting GetPerPlayerSetting (int playerNumber) {
        return Instance.perPlayerSettings[playerNumber];
    }

    public static bool RumbleDisabled
    {
        get
        {
            // True only when the value equals ONOFF_OPTION_OFF, so any other value leaves rumble
            // on.
            if (Instance.Vibration.Value != SettingInfo.ONOFF_OPTION_OFF)
            {
                return false;
            }
            return true;
        }
    }

    public static bool IconsEnabled {
        get {
            // True only when the value is exactly ONOFF_OPTION_ON.
            if (Instance.Icon.Value != SettingInfo.ONOFF_OPTION_ON)
            {
                return false;
            }
            return true;
        }
    }

    public static bool CameraIsIgnoringPeople
    {
        get
        {
            // True only when the stored value equals 1.
            if (Instance.CameraFocus.Value != 1)
            {
                return false;
            }
            return true;
        }
    }

    public static LocalizationLanguage LanguagePreference {
        get {
            return LanguageSetting.IntToLanguage (Instance.Language.Value);
        }
    }

    public static bool UseRightStick (Rewired.Joystick joystick, Rewired.Player player) {
        // Reads the value for this joystick and player pair, not one global value.
        return Instance.SwappedMoveStick.GetValue (joystick, player) == SwapMoveStickSetting.RIGHT_STICK_OPTION;
    }
    #endregion

    #region Asset References
    public FullScreenSetting FullScreen { get; private set; }
    public ResolutionSetting ScreenResolution { get; private set; }
    public QualitySetting GraphicsQuality { get; private set; }
    public VolumeSetting SfxVolume { get; private set; }
    public VolumeSetting MusicVolume { get; private set; }
    public LanguageSetting Language { get; private set; }
    public PerPlayerSetting[] perPlayerSettings;
    public VibrationSetting Vibration { get; private set; }
    public IconSetting Icon { get; private set; }
    public CameraFocusSetting CameraFocus { get; private set; }
    public LegibleFontSetting LegibleTodoFont { get; private set; }

    public LegibleSettingsFontSetting LegibleSettingsFont { get; private set; }
    public SwapMoveStickSetting SwappedMoveStick { get; private set; }
    #endregion

    #region Public Methods
    /// <summary>
    /// Saves a preference to disk.
    /// </summary>
    public static void SavePreference(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Returned by LoadPreference for a key that was never saved, unless the caller passes another
    /// default.
    /// </summary>
    const int UNSET_PREFERENCE_VALUE = -1;
    /// <summary>
    /// Loads a preference from disk.
    /// </summary>
    public static int LoadPreference(string key, int defaultValue = UNSET_PREFERENCE_VALUE)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// Raised only once, at the end of the first Start, so a handler added after that is never
    /// called for this load.
    /// </summary>
    public static System.Action OnPreferencesLoadedEvent;
    #endregion

    #region Unity Hooks
    private static SettingsWardrobe _instance;
    private void Awake()
    {
        // A later instance replaces this reference. Its Start sees the static Iniitialised flag
        // and skips InitPreferences, so its setting properties stay null.
        _instance = this;
    }

    private void Start()
    {
        if (Iniitialised) {
            return;
        }
        InitPreferences();
        Iniitialised = true;
        // The delegate is copied once, so the null check and the call use the same invocation
        // list.
        var eventSafe = OnPreferencesLoadedEvent;
        if (eventSafe != null)
        {
            eventSafe();
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Initialises setting wardrobe items and loads their saved values.
    /// </summary>
    private void InitPreferences()
    {
        FullScreen = new FullScreenSetting();
        ScreenResolution = new ResolutionSetting();
        GraphicsQuality = new QualitySetting();
        SfxVolume = new VolumeSetting("SETTING_SFX", new[] { "Bus:/sfx", "Bus:/continuous" });
        MusicVolume = new VolumeSetting("SETTING_MUSIC", new[] { "Bus:/music" });
        Language = new LanguageSetting();
        // Each per-player entry gets its index through Initialize(i), so the array index is the
        // player number.
        perPlayerSettings = new PerPlayerSetting[] { new PerPlayerSetting(), new PerPlayerSetting() };
        for (int i = 0; i < perPlayerSettings.Length; i++) {
            perPlayerSettings[i].Initialize(i);
        }
        Vibration = new VibrationSetting();
        Icon = new IconSetting();
        CameraFocus = new CameraFocusSetting();
        LegibleTodoFont = new LegibleFontSetting();
        LegibleSettingsFont = new LegibleSettingsFontSetting();
        SwappedMoveStick = new SwapMoveStickSetting();
    }

    /// <summary>
    /// Each setting is loaded before it is applied, so the value just read from storage is the one
    /// that takes effect. Per-player settings run their own Reapply. This needs InitPreferences to
    /// have created every object.
    /// </summary>
    public void Reapply() {
        FullScreen.Load();
        FullScreen.Apply();
        ScreenResolution.Load();
        ScreenResolution.Apply();
        GraphicsQuality.Load();
        GraphicsQuality.Apply();
        SfxVolume.Load();
        SfxVolume.Apply();
        MusicVolume.Load();
        MusicVolume.Apply();
        Language.Load();
        Language.Apply();
        foreach (var perPlayerSetting in perPlayerSettings) {
            perPlayerSetting.Reapply();
        }
        Vibration.Load();
        Vibration.Apply();
        Icon.Load();
        Icon.Apply();
        CameraFocus.Load();
        CameraFocus.Apply();
        LegibleTodoFont.Load();
        LegibleTodoFont.Apply();
        LegibleSettingsFont.Load();
        LegibleSettingsFont.Apply();
        SwappedMoveStick.Load();
        SwappedMoveStick.Apply();
    }
    #endregion
}
