/*
 * Tests of the settings screen, driven the way a player would drive it: MenuRig boots the base
 * scene to its main menu, and each test presses input actions to reach a settings row and change
 * it. Each test then checks three effects: the live value in SettingsWardrobe, the applied result
 * (music bus volume, quality level and post-processing, texts, scroll position) and the
 * PlayerPrefs key it is stored under. A folder returned by ToMainMenu can be passed back in to
 * restart on it, so a second start reads what the first one stored.
 */
using System.Linq;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// Brings the base scene to its main menu and opens its settings screen.
static class MenuRig
{
    /// Boots the base scene (given the folder of an earlier start, the next start on it) and skips the splash with Accept.
    public static string ToMainMenu(string dir = null)
    {
        // A null folder means a fresh boot. A folder restarts on it, so PlayerPrefs written there
        // during the earlier start are loaded again.
        if (dir == null) dir = Scene.Boot();
        else Scene.Restart(dir);
        Scene.Press(RewiredConsts.Action.UIConfirm);
        // Waits up to 100 frames for the main menu to become the current screen. The cast lets
        // both sides compare as IMenuScreen.
        Assert.True(Scene.FramesUntil(() => MainMenuBase.instance.currentScreen == (IMenuScreen)MainMenuBase.instance.mainMenu, 100));
        return dir;
    }

    /// Main menu's Options command, the settings screen's first frame, then down to the given row
    /// (0 reset, 3 graphics quality, 4 music volume, 6 language, 11 second player's run toggle, 20 adjust controller).
    public static void OpenSettings(int row = 0)
    {
        MainMenuBase.instance.mainMenu.GoToOptionsMenu();
        // Lets the settings screen's first frame pass before the row presses arrive. Row 0 presses
        // nothing and stays on reset.
        Scene.Frames(2);
        Press(RewiredConsts.Action.DPadDown, row);
    }

    public static void Press(int action, int times)
    {
        for (int i = 0; i < times; i++) Scene.Press(action);
    }
}

public class SettingsTests
{
    const int Left = RewiredConsts.Action.DPadLeft, Right = RewiredConsts.Action.DPadRight;
    const int Accept = RewiredConsts.Action.UIConfirm, Back = RewiredConsts.Action.UIBack;

    /// <summary>
    /// The FMOD music bus is where the music volume setting ends up, so this reads its applied
    /// effect rather than the setting's value.
    /// </summary>
    static float MusicBus()
    {
        return FMODUnity.RuntimeManager.buses["Bus:/music"].volume;
    }

    [Fact]
    public void SettingIsAppliedStoredAndReadBackOnNextStart_AndResetRestoresDefault()
    {
        string dir = MenuRig.ToMainMenu();
        MenuRig.OpenSettings(4);
        Scene.Press(Left);
        // From the default 9, one Left gives 8. The bus then carries 8/9 ≈ 0.889, compared to
        // three decimals.
        Assert.Equal(8, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(8f / 9f, MusicBus(), 3);
        Assert.Equal(8, PlayerPrefs.GetInt("SETTING_MUSIC"));
        Scene.Press(Back);
        Assert.Equal((IMenuScreen)MainMenuBase.instance.mainMenu, MainMenuBase.instance.currentScreen);

        // Restarting on the same folder shows that the stored 8 is read back and reapplied to the
        // bus before any settings screen opens.
        MenuRig.ToMainMenu(dir);
        Assert.Equal(8, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(8f / 9f, MusicBus(), 3);

        MenuRig.OpenSettings();
        // Accept on row 0 resets. The value returns to 9, the bus to 1, and the stored key is
        // overwritten with 9.
        Scene.Press(Accept);
        Assert.Equal(9, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(1f, MusicBus(), 3);
        Assert.Equal(9, PlayerPrefs.GetInt("SETTING_MUSIC"));
        Scene.NoExceptions();
    }

    /// In the world, the pause action, then the pause menu's Settings entry (third), then down to the given row.
    static void OpenPauseSettings(int row)
    {
        Scene.Press(RewiredConsts.Action.pause);
        // Two downs move from the first pause entry to the third, Settings.
        MenuRig.Press(RewiredConsts.Action.DPadDown, 2);
        Scene.Press(Accept);
        Assert.True(InGameUI.instance.settingsMenu.enabled);
        MenuRig.Press(RewiredConsts.Action.DPadDown, row);
    }

    [Fact]
    public void GraphicsQualityOptionSetsPostProcessing()
    {
        Scene.World();
        // The world camera's post-processing (WorldScene's), set for the start's highest quality.
        PostProcessLayer layer = PostProcessingManager.instance.postProcessLayer;
        PostProcessVolume volume = PostProcessingManager.instance.postProcessVolume;
        // Confirms the starting state at highest quality, so the later changes are measured
        // against temporal antialiasing.
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, layer.antialiasingMode);

        OpenPauseSettings(3);
        // Two Lefts reach quality level 0, which turns antialiasing off and disables the
        // post-process volume.
        MenuRig.Press(Left, 2);
        Scene.Press(Back);
        Assert.True(InGameUI.instance.pauseMenu.enabled);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(PostProcessLayer.Antialiasing.None, layer.antialiasingMode);
        Assert.False(volume.enabled);

        // Pause again to close the pause menu, then back in through Settings.
        Scene.Press(RewiredConsts.Action.pause);
        OpenPauseSettings(3);
        // One Right from the lowest option lands on quality level 2, where FXAA is used and the
        // volume is enabled again.
        Scene.Press(Right);
        Scene.Press(Back);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, layer.antialiasingMode);
        Assert.True(volume.enabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void LegibleTextSettingInTheWorldRefreshesTheGoalTexts()
    {
        Scene.World();
        OpenPauseSettings(13);
        Scene.Press(Right);
        Assert.Equal(1, SettingsWardrobe.Instance.LegibleTodoFont.Value);
        // Besides the stored value, the log line shows the goal texts were told about the change
        // while in the world.
        Assert.Contains("setting legible fonts to: 1", Debug.lines);
        Scene.NoExceptions();
    }

    [Fact]
    public void TheListScrollsOnlyWhenTheSelectedRowLeavesTheView()
    {
        MenuRig.ToMainMenu();
        // the pointer at the screen's bottom edge scrolls the list until it is stale
        Assert.True(Scene.FramesUntil(() => BaseManager.cursorIsStale, 200));
        MenuRig.OpenSettings(12);
        RectTransform list = (RectTransform)MainMenuBase.instance.optionsMenu.GetComponentInChildren<Scrollable>().transform;
        // Fifty frames let the scroll settle. A positive y of the list's anchored position means
        // it has moved up to bring row 12 into view.
        Scene.Frames(50);
        float scrolled = list.anchoredPosition.y;
        Assert.True(scrolled > 0f, "scrolled " + scrolled);

        // the row above is still in view
        Scene.Press(RewiredConsts.Action.DPadUp);
        Scene.Frames(50);
        Assert.Equal(scrolled, list.anchoredPosition.y, 2);

        // back at the top the list is scrolled back down to it
        MenuRig.Press(RewiredConsts.Action.DPadUp, 11);
        Scene.Frames(50);
        Assert.True(list.anchoredPosition.y < 1f, "scrolled " + list.anchoredPosition.y);
        Scene.NoExceptions();
    }

    [Fact]
    public void SwitchingLanguageChangesTheTexts_AndALanguageWithNoTableLogsTheMissingFile()
    {
        MenuRig.ToMainMenu();
        LocalizedText menuText = MainMenu.instance.mainMenuSwappable.Find("BeginHighlightLabel").GetComponent<LocalizedText>();
        Assert.Equal("Begin", menuText.text.text);
        MenuRig.OpenSettings(6);
        TMP_Text title = MainMenuBase.instance.optionsMenu.transform.Find("Title").GetComponent<TMP_Text>();
        Scene.Press(Right);
        Assert.Equal(LocalizationLanguage.spanish, LocalizationManager.GetLanguage());
        // Spanish has no string table, so loading logs the missing file path ending in
        // StringTables/spanish.json. The title then shows the fallback text while the choice is
        // still stored as 1.
        Assert.Contains(Debug.lines, l => l.StartsWith("Error: Cannot find langauge file at: ") && l.EndsWith(Path.Combine("StringTables", "spanish.json")));
        Assert.Equal("Localized text not found", title.text);
        Assert.Equal(1, PlayerPrefs.GetInt("SETTING_LANGUAGE"));

        // the shipped french table
        Scene.Press(Right);
        // With French loaded, both the settings title and a main menu label behind the screen are
        // re-read from the table.
        Assert.Equal(LocalizationLanguage.french, LocalizationManager.GetLanguage());
        Assert.Equal("Options", title.text);
        Assert.Equal("Commencer", menuText.text.text);
        Scene.NoExceptions();
    }

    [Fact]
    public void SecondPlayersSettingIsStoredUnderItsOwnKey()
    {
        MenuRig.ToMainMenu();
        MenuRig.OpenSettings(11);
        Scene.Press(Right);
        Assert.True(SettingsWardrobe.GetPerPlayerSetting(1).RunIsToggle);
        Assert.False(SettingsWardrobe.GetPerPlayerSetting(0).RunIsToggle);
        // Player index 1 writes under the P2_ key, and the unprefixed key stays absent, so player
        // 0's value is untouched.
        Assert.Equal(1, PlayerPrefs.GetInt("P2_SETTING_RUN_TOGGLE"));
        Assert.False(PlayerPrefs.HasKey("SETTING_RUN_TOGGLE"));
        Scene.NoExceptions();
    }

    [Fact]
    public void EachPlayersRunRowIsLabelledWithItsPlayer()
    {
        MenuRig.ToMainMenu();
        MenuRig.OpenSettings();
        // Only rows whose Prefix child is active are kept. Each is read as prefix plus label, in
        // hierarchy order.
        string[] prefixed = MainMenuBase.instance.optionsMenu.GetComponentsInChildren<SettingUI>()
            .Where(row => row.transform.Find("Prefix").gameObject.activeSelf)
            .Select(row => row.transform.Find("Prefix").GetComponent<TMP_Text>().text + " " + row.transform.Find("Label").GetComponent<TMP_Text>().text)
            .ToArray();
        Assert.Equal(new[] { "Player 1 Run", "Player 2 Run" }, prefixed);
        Scene.NoExceptions();
    }

    [Fact]
    public void LanguageFollowsTheSystemLanguageUntilAnotherIsChosen()
    {
        // The system language is set before boot so the start follows it. The finally block
        // restores English for the tests that follow.
        Application.systemLanguage = SystemLanguage.Spanish;
        try
        {
            string dir = MenuRig.ToMainMenu();
            Assert.Equal(LocalizationLanguage.spanish, LocalizationManager.GetLanguage());
            MenuRig.OpenSettings(6);
            Scene.Press(Right);
            Assert.Equal(LanguageSetting.LanguageToInt(LocalizationLanguage.french), PlayerPrefs.GetInt("SETTING_LANGUAGE"));
            Scene.Press(Left);
            // Back on the system language: stored as "follow the system".
            Assert.Equal(-1, PlayerPrefs.GetInt("SETTING_LANGUAGE"));

            Application.systemLanguage = SystemLanguage.German;
            // Because -1 is stored, the next start on the same folder follows the new system
            // language, German, instead of a fixed choice.
            MenuRig.ToMainMenu(dir);
            Assert.Equal(LocalizationLanguage.german, LocalizationManager.GetLanguage());
            Scene.NoExceptions();
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
    }
}
