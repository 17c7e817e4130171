/*
 * Builds the settings screen from a list of rows, displays them, routes directional input to a
 * selection controller and applies every setting when the player leaves. GenerateMenuOptions
 * decides which rows exist and in what order; the second player's toggles and the icon row appear
 * only in the main menu or in multiplayer. ProcessElements then instantiates each row and fills
 * littleMenu's parallel lists, so index i in each list refers to options[i]. While enabled, the
 * menu listens for language and vibration changes, polls every frame for resolution changes made
 * outside it, and returns to either the main menu or the pause menu depending on isInMainMenu.
 */
using FMODUnity;
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class SettingsMenu : Menu
{
    [SerializeField] private RebindMenu rebindMenu;
    [SerializeField] private RebindMenu rebindKeyboardMenu;
    [SerializeField] private GameObject settingOptionPrefab;
    [SerializeField] private GameObject backButton;

    public float consolePositionOffset;
    public bool isInMainMenu = false;
    public Transform adjustControlsElement;

    [FMODUnity.EventRef]
    [SerializeField] private string openAdjustMenuSound = "";

    [FMODUnity.EventRef]
    [SerializeField] private string SFXtoggleEvent = "event:/UI/ui_options_toggle";
    [FMODUnity.EventRef]
    [SerializeField] private string SFXscrollEvent = "event:/UI/ui_options_scroll";
    [FMODUnity.EventRef]
    [SerializeField] private string SFXscrollNumberEvent = "event:/UI/ui_options_number_scroll";

    private const float SETTINGS_PREFERENCE_VERSION = 1f; // change this if adding new settings to preferences, to recognise older preference files

    /// <summary>
    /// Kept so these rows can be shown or hidden when the language changes.
    /// </summary>
    private SettingsButton legibleOption;
    private SettingsButton legibleSettingsOption;
    /// <summary>
    /// Kept so Update can refresh this row's choices after a resolution change made outside the
    /// menu.
    /// </summary>
    private SettingsOption resolutionOption;

    [SerializeField, Header("player prefixes")]
    public string[] playerPrefixes;

    const string paramGoToOptions = "GoToOptionsMenu";

    /// <summary>
    /// Order matters: rows must exist before the selection handler is hooked and RefreshAll runs,
    /// and initialized gates the ReInit call in OnEnable.
    /// </summary>
    protected override void Initialize()
    {
        List<SettingsPadding> menuOptions = GenerateMenuOptions();
        ProcessElements(menuOptions);

        littleMenu.onSelectionChange += UpdateHighlight;

        RefreshAll();
        titleText.ChangeText("SETTINGS_TITLE");

        initialized = true;
    }

    protected override List<SettingsPadding> GenerateMenuOptions()
    {
        // Rows appear and are navigated in the order they are added; SettingsPadding rows are
        // spacers that take no selection slot.
        List<SettingsPadding> menuOptions = new List<SettingsPadding>();

        menuOptions.Add(new SettingsButton("REBIND_RESET", ResetSettingsToDefault));
        menuOptions.Add(new SettingsPadding());
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.FullScreen, false, SFXtoggleEvent));
        menuOptions.Add(resolutionOption = new SettingsOption(SettingsWardrobe.Instance.ScreenResolution, false, SFXscrollEvent));
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.GraphicsQuality, false, SFXscrollEvent));
        menuOptions.Add(new SettingsPadding());
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.MusicVolume, false, SFXscrollNumberEvent, true));
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.SfxVolume, false, SFXscrollNumberEvent, true));
        menuOptions.Add(new SettingsPadding());
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.Language, true, SFXscrollEvent, true));
        menuOptions.Add(new SettingsPadding());

        SettingsOption RT = new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[0].RunToggle, true, SFXtoggleEvent, true);
        menuOptions.Add(RT);
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[0].BendToggle, true, SFXtoggleEvent, true));
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[0].WingsToggle, true, SFXtoggleEvent, true));
        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[0].ZoomToggle, true, SFXtoggleEvent, true));
        menuOptions.Add(new SettingsPadding());

        // Set up 2P first, because 2P ready menu is the only screen where Settings options are shared by both players through local multiplayer. So if this menu was ever opened without being playing as P1 first, such denoted by the isInMainMenu bool, the 2P settings would never be initialised properly
        if (isInMainMenu || BaseMultiplayerManager.isMultiplayer)
        {
            SettingsOption RTP = new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[1].RunToggle, true, SFXtoggleEvent, true);
            menuOptions.Add(RTP);
            menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[1].BendToggle, true, SFXtoggleEvent, true));
            menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[1].WingsToggle, true, SFXtoggleEvent, true));
            menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.perPlayerSettings[1].ZoomToggle, true, SFXtoggleEvent, true));
            menuOptions.Add(new SettingsPadding());

            // Prefixes are set only when both players' rows are listed, and playerPrefixes needs
            // at least two entries here.
            RT.prefixString = playerPrefixes[0];
            RTP.prefixString = playerPrefixes[1];
        }

        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.Vibration, false, SFXtoggleEvent, true));
        menuOptions.Add(new SettingsPadding());

        menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.CameraFocus, true, SFXtoggleEvent, true));
        menuOptions.Add(new SettingsPadding());

        if (isInMainMenu || BaseMultiplayerManager.isMultiplayer)
        {
            menuOptions.Add(new SettingsOption(SettingsWardrobe.Instance.Icon, false, SFXtoggleEvent, true));
            menuOptions.Add(new SettingsPadding());
        }

        legibleOption = new SettingsOption(SettingsWardrobe.Instance.LegibleTodoFont, true, SFXscrollEvent, true);
        menuOptions.Add(legibleOption);
        legibleSettingsOption = new SettingsOption(SettingsWardrobe.Instance.LegibleSettingsFont, true, SFXtoggleEvent, true);
        menuOptions.Add(legibleSettingsOption);

        menuOptions.Add(new SettingsPadding());

        menuOptions.Add(new SettingsButton("SETTINGS_ADJUSTCONTROLLER", GotoRemapController, openAdjustMenuSound));
        menuOptions.Add(new SettingsButton("SETTINGS_ADJUSTKEYBOARD", GotoRemapKeyboard, openAdjustMenuSound));

        return menuOptions;
    }

    private void ProcessElements(List<SettingsPadding> elements)
    {
        // Rebuilt from scratch, holding only buttons and options; padding rows are instantiated
        // but not tracked.
        options = new List<SettingsButton>();

        foreach (var e in elements)
        {
            // SettingsOption derives from SettingsButton, so an option matches both casts and a
            // plain button matches only the first.
            var seb = e as SettingsButton;
            var so = e as SettingsOption;
            if (seb != null)
            {
                options.Add(seb);
                if (so != null)
                {
                    so.Initialize(settingOptionPrefab, settingsUIList.transform);
                    // Left and right on this row step through the setting's values.
                    littleMenu.subNexts.Add(so.Menu.Next);
                    littleMenu.subPreviouses.Add(so.Menu.Previous);
                    if (e == legibleOption)
                    {
                        var b = GetLegibleShouldBeActive();
                        littleMenu.optionsEnabledState.Add(b);
                        // At this point legibleSettingsOption is not yet in options, so only this
                        // row is updated; the next branch updates both once the second row has
                        // been added.
                        SetLegibleTextEnabled(b);
                    }
                    else if (e == legibleSettingsOption)
                    {
                        var b = GetLegibleShouldBeActive();
                        littleMenu.optionsEnabledState.Add(b);
                        SetLegibleTextEnabled(b);
                    }
                    else
                    {
                        littleMenu.optionsEnabledState.Add(true);
                    }
                }
                else
                {
                    seb.Initialize(settingButtonPrefab, settingsUIList.transform);
                    // Plain buttons have no values, so left and right do nothing on them.
                    littleMenu.subNexts.Add(() => Dummy());
                    littleMenu.subPreviouses.Add(() => Dummy());
                    littleMenu.optionsEnabledState.Add(true);
                }

                littleMenu.menuCommands.Add(() => seb.Select());
                // A fresh local is created on each iteration, so each hover handler keeps its own
                // row index rather than the last one.
                int currentOptionsIndex = options.Count - 1;
                seb.OnSettingHoveredEvent += (val => OnOptionHovered(currentOptionsIndex, val)); // Can't remove delegate from event as it's never subscribed to twice, so OnOptionHovered should only ever be called ONCE for each option
            }
            else
            {
                e.Initialize(settingPaddingPrefab, settingsUIList.transform);
            }
        }

        OverwriteSpecificSounds();
    }

    private void RunReInitOnElements()
    {
        // Plain buttons are skipped; only SettingsOption rows are reinitialised.
        for (int i = 0; i < options.Count; i++)
        {
            var so = options[i] as SettingsOption;
            if (so != null) so.ReInit();
        }
    }

    private void OnEnable()
    {
        // Skipped until Initialize has built the rows.
        if (initialized)
        {
            RunReInitOnElements();
        }

        VibrationSetting vibration = SettingsWardrobe.Instance.Vibration;
        // Paired with the unsubscribes in OnDisable, so handlers don't pile up across repeated
        // enables.
        vibration.OnPreferenceChangedEvent += OnVibrationSettingChanged;

        UIInputManager.Subscribe(this);
        LanguageSetting language = SettingsWardrobe.Instance.Language;
        language.OnPreferenceChangedEvent += OnLanguageSettingChanged;

    }

    void Update()
    {
        // Polled every frame; the check itself rebuilds the setting's options, so only the row
        // needs updating here.
        if (SettingsWardrobe.Instance.ScreenResolution.CheckForExternallyChangedDisplayResolution())
        {
            // resolution has been changed by ALT+ENTER, update settings menu wtihout changing game resolution further
            resolutionOption.UpdateOptions();
        }
    }

    private void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
        LanguageSetting language = SettingsWardrobe.Instance.Language;
        language.OnPreferenceChangedEvent -= OnLanguageSettingChanged;
        VibrationSetting vibration = SettingsWardrobe.Instance.Vibration;
        vibration.OnPreferenceChangedEvent -= OnVibrationSettingChanged;
    }

    public bool GetLegibleShouldBeActive()
    {
        LocalizationLanguage lang = SettingsWardrobe.LanguagePreference;

        // The two font rows are hidden for Japanese, Simplified Chinese and Korean.
        return (lang != LocalizationLanguage.japanese &&
                lang != LocalizationLanguage.simplifiedChinese &&
                lang != LocalizationLanguage.korean);
    }

    public void SetLegibleTextEnabled(bool state)
    {
        // Contains covers a row that has not been added yet, and IndexOf keeps optionsEnabledState
        // aligned with that row.
        if (options.Contains(legibleOption))
        {
            littleMenu.optionsEnabledState[options.IndexOf(legibleOption)] = state;
            legibleOption.buttonUI.gameObject.SetActive(state);
        }

        if (options.Contains(legibleSettingsOption))
        {
            littleMenu.optionsEnabledState[options.IndexOf(legibleSettingsOption)] = state;
            legibleSettingsOption.buttonUI.gameObject.SetActive(state);
        }
    }

    void OnLanguageSettingChanged()
    {
        SetLegibleTextEnabled(GetLegibleShouldBeActive());
    }

    // From all vibration setting changes, even on first initialisation
    public void OnVibrationSettingChanged()
    {
        // Triggers rumble once for each player in BaseManager.instance.players.
        var players = BaseManager.instance.players;
        for (var i = 0; i < players.Count; ++i)
        {
            RumbleManager.TriggerRumbleRumbleEnabled(players[i]);
        }
    }

    public override void MenuEnter()
    {
        base.MenuEnter();
        backButton.SetActive(true);
        RefreshAll();
    }

    public override void MenuExit()
    {
        base.MenuExit();
        backButton.SetActive(false);
    }


    /// <summary>
    /// Passes fromMenu false, so the selection, the scroll position and the animator triggers are
    /// left as they were.
    /// </summary>
    public void ActivateFromRebind()
    {
        if (isInMainMenu)
        {
            ActivateInMainMenu(false);
        }
        else
        {
            ActivateInPauseMenu(false);
        }
    }

    public void ActivateInMainMenu(bool fromMenu = true)
    {
        // Recorded so that Back and Pause return to the right parent menu.
        isInMainMenu = true;

        MenuEnter();
        MainMenuBase.SetCurrentScreen(this);

        if (fromMenu)
        {
            MainMenuBase.instance.UIWorldAnimator.ResetTrigger("GoToMainMenu");

            littleMenu.SetCurrentSelection(0, true);

            if (scroll != null)
            {
                scroll.SetToTop(true);
            }
        }
    }

    public void ActivateInPauseMenu(bool fromMenu = true)
    {
        isInMainMenu = false;

        MenuEnter();

        if (fromMenu)
        {
            // Plays the pause menu's transition into options; the main-menu path instead clears
            // its "GoToMainMenu" trigger.
            InGameUI.instance.pauseMenuAnimator.SetTrigger(paramGoToOptions);

            littleMenu.SetCurrentSelection(0, true);

            if (scroll != null)
            {
                scroll.SetToTop(true);
            }
        }
    }

    public void BackToMainMenu()
    {
        // Disabling this component also runs OnDisable, which drops the input and setting
        // subscriptions.
        this.enabled = false;
        MainMenu.instance.Activate();
    }

    public void BackToPausedMenu()
    {
        this.enabled = false;
        InGameUI.instance.pauseMenu.Activate();
    }

    public void GotoRemapKeyboard()
    {
        // Exits this menu and resets its scroll before the keyboard rebind menu is entered.
        MenuExit();
        scroll.SetToTop(false);
        rebindKeyboardMenu.MenuEnter();
    }

    public void GotoRemapController()
    {
        MenuExit();
        scroll.SetToTop(false);
        rebindMenu.MenuEnter();
    }

    public void GotoViewControls()
    {
    }

    public void ApplyAll()
    {
        for (int i = 0; i < options.Count; i++)
        {
            // Matches the exact type, so plain buttons are skipped, and so would be any subclass
            // of SettingsOption.
            if (options[i].GetType() == typeof(SettingsOption))
            {
                var option = (SettingsOption)options[i];
                option.ApplyAndSave();
            }
        }
    }

    public void ResetSettingsToDefault()
    {
        for (int i = 0; i < options.Count; i++)
        {
            if (options[i].GetType() == typeof(SettingsOption))
            {
                var option = (SettingsOption)options[i];
                // Each option resets its own setting; RefreshAll afterwards redraws every row.
                option.ResetToDefault();
            }
        }
        RefreshAll();
    }

    private void InsertBreak()
    {
        Instantiate(settingPaddingPrefab, settingsUIList.transform);
    }

    public override void Left()
    {
        // Left and right change the selected setting's value, while up and down move between rows.
        littleMenu.SubPrevious();
    }
    public override void Right()
    {
        littleMenu.SubNext();
    }
    public override void Up()
    {
        littleMenu.Previous();
    }
    public override void Down()
    {
        littleMenu.Next();
    }
    public override void Accept()
    {
        littleMenu.Select();
    }
    public override void Back()
    {
        // Settings are applied and saved before the menu closes.
        ApplyAll();
        if (!string.IsNullOrEmpty(exitMenuSound))
        {
            AudioManager.TriggerOneShotEvent(exitMenuSound);
        }
        if (isInMainMenu)
        {
            BackToMainMenu();
        }
        else
        {
            BackToPausedMenu();
        }
    }

    public override void Pause()
    {
        ApplyAll();
        // In the main menu only the settings are applied and the menu stays open.
        if (!isInMainMenu)
        {
            this.enabled = false;
            InGameUI.SetPauseMenuOpen(false);
        }
    }

    public override void Esc()
    {
        // Escape behaves exactly like Back, including applying all settings.
        Back();
    }
}
