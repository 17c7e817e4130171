using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

/// The settings and rebind screens' rows, prefabs and string tables, added to the base scene's menus.
static class MenuRig
{
    /// Boots the base scene on a fresh engine. Given the folder of an earlier start, this is the next
    /// start: the same save folder, and the preferences kept as the disk keeps them.
    public static string Boot(string dir = null)
    {
        FieldInfo field = typeof(PlayerPrefs).GetField("values", BindingFlags.Static | BindingFlags.NonPublic);
        Dictionary<string, object> prefs = new Dictionary<string, object>((Dictionary<string, object>)field.GetValue(null));
        string fresh = Scene.Fresh();
        if (dir == null) dir = fresh;
        else foreach (KeyValuePair<string, object> pair in prefs) ((Dictionary<string, object>)field.GetValue(null))[pair.Key] = pair.Value;
        Application.persistentDataPath = dir;
        Application.streamingAssetsPath = dir;
        ControllerSorter.playerControlDetails = new[] { new PlayerControlDetails(0), new PlayerControlDetails(1) };
        QualitySettings.SetQualityLevel(5);
        BaseScene.Register();
        SceneManager.LoadScene(SceneList.baseScene);
        Scene.Frames(2);
        return dir;
    }

    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException(field);
    }

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static LocalizedText Text(string name, Transform parent)
    {
        GameObject go = Child(name, parent, false);
        LocalizedText text = go.AddComponent<LocalizedText>();
        text.text = go.AddComponent<TextMeshPro>();
        go.SetActive(true);
        return text;
    }

    /// A row prefab: a ButtonUI (or SettingUI, with its value text) with its label and mouse button.
    static GameObject Row(string name, Transform prefabs, bool setting)
    {
        GameObject go = Child(name, prefabs, false);
        ButtonUI button = setting ? go.AddComponent<SettingUI>() : go.AddComponent<ButtonUI>();
        button.mouseButton = go.AddComponent<MouseableButton>();
        Set(button, "labelText", Text("Label", go.transform));
        if (setting) Set(button, "valueText", Text("Value", go.transform));
        go.SetActive(true);
        return go;
    }

    /// Gives a menu screen its list, scroll, title and row prefabs, as the scene's screen holds them.
    static void Screen(Menu menu, Transform prefabs)
    {
        Scrollable scroll = Child("Scroll", menu.transform, false).AddComponent<Scrollable>();
        scroll.gameObject.SetActive(true);
        UIList list = Child("List", scroll.transform, false).AddComponent<UIList>();
        list.gameObject.SetActive(true);
        Set(menu, "scroll", scroll);
        Set(menu, "settingsUIList", list);
        Set(menu, "titleText", Text("Title", menu.transform));
        Set(menu, "settingPaddingPrefab", Child("Padding", prefabs));
        Set(menu, "settingButtonPrefab", Row("Button", prefabs, false));
    }

    /// The settings screen's rows and its two rebind screens (gamepad, keyboard and mouse).
    public static SettingsMenu Settings()
    {
        SettingsMenu settings = MainMenuBase.instance.optionsMenu;
        Transform prefabs = Child("MenuPrefabs", null, false).transform;
        GameObject option = Row("Option", prefabs, true);
        Screen(settings, prefabs);
        Set(settings, "settingOptionPrefab", option);
        Set(settings, "backButton", Child("BackButton", settings.transform, false));
        foreach (Rebinder.RebindType type in new[] { Rebinder.RebindType.Joystick, Rebinder.RebindType.KeyboardMouse })
        {
            GameObject go = Child("RebindMenu" + type, settings.transform.parent, false);
            RebindMenu rebind = go.AddComponent<RebindMenu>();
            rebind.enabled = false;
            rebind.rebindType = type;
            Screen(rebind, prefabs);
            Set(rebind, "settingsMenu", settings);
            Set(rebind, "settingOptionPrefab", option);
            Set(rebind, "settingRebindPrefab", option);
            Set(rebind, "issuePromptText", Text("Prompt", go.transform));
            Set(settings, type == Rebinder.RebindType.Joystick ? "rebindMenu" : "rebindKeyboardMenu", rebind);
        }
        return settings;
    }

    /// String tables in the streaming assets folder, as "key=value" pairs.
    public static void Table(string language, params string[] pairs)
    {
        string folder = Path.Combine(Application.streamingAssetsPath, "StringTables");
        Directory.CreateDirectory(folder);
        LocalizationData data = new LocalizationData { items = new LocalizationItem[pairs.Length] };
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] kv = pairs[i].Split('=');
            data.items[i] = new LocalizationItem { key = kv[0], value = kv[1] };
        }
        File.WriteAllText(Path.Combine(folder, language + ".json"), JsonUtility.ToJson(data));
    }

    /// Boots the base scene, skips the splash with Accept and gives the settings screen its rows.
    public static string ToMainMenu(string dir = null)
    {
        dir = Boot(dir);
        Scene.Press(RewiredConsts.Action.UIConfirm);
        Assert.True(Scene.FramesUntil(() => MainMenuBase.instance.currentScreen == (IMenuScreen)MainMenuBase.instance.mainMenu, 100));
        Settings();
        return dir;
    }

    /// Main menu's Options command, then the settings screen's first frame.
    public static void OpenSettings()
    {
        MainMenuBase.instance.mainMenu.GoToOptionsMenu();
        Scene.Frames(2);
    }

    public static void Press(int action, int times)
    {
        for (int i = 0; i < times; i++) Scene.Press(action);
    }
}

public class SettingsTests
{
    const int Down = RewiredConsts.Action.DPadDown, Up = RewiredConsts.Action.DPadUp;
    const int Left = RewiredConsts.Action.DPadLeft, Right = RewiredConsts.Action.DPadRight;
    const int Accept = RewiredConsts.Action.UIConfirm, Back = RewiredConsts.Action.UIBack;

    static float MusicBus()
    {
        return FMODUnity.RuntimeManager.buses["Bus:/music"].volume;
    }

    [Fact]
    public void SettingIsAppliedStoredAndReadBackOnNextStart_AndResetRestoresDefault()
    {
        string dir = MenuRig.ToMainMenu();
        MenuRig.OpenSettings();
        MenuRig.Press(Down, 4);
        Scene.Press(Left);
        Assert.Equal(8, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(8f / 9f, MusicBus(), 3);
        Assert.Equal(8, PlayerPrefs.GetInt("SETTING_MUSIC"));
        Scene.Press(Back);
        Assert.Equal((IMenuScreen)MainMenuBase.instance.mainMenu, MainMenuBase.instance.currentScreen);

        MenuRig.ToMainMenu(dir);
        Assert.Equal(8, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(8f / 9f, MusicBus(), 3);

        MenuRig.OpenSettings();
        Scene.Press(Accept);
        Assert.Equal(9, SettingsWardrobe.Instance.MusicVolume.Value);
        Assert.Equal(1f, MusicBus(), 3);
        Assert.Equal(9, PlayerPrefs.GetInt("SETTING_MUSIC"));
        Scene.NoExceptions();
    }

    [Fact]
    public void GraphicsQualityOptionSetsPostProcessing()
    {
        MenuRig.ToMainMenu();
        // The world camera's post-processing, as WorldScene builds it (not updated: no world camera here).
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.SetActive(false);
        PostProcessLayer layer = cameraObject.AddComponent<PostProcessLayer>();
        PostProcessVolume volume = cameraObject.AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        volume.profile.settings.Add(ScriptableObject.CreateInstance<AmbientOcclusion>());
        PostProcessingManager post = cameraObject.AddComponent<PostProcessingManager>();
        post.enabled = false;
        post.postProcessVolume = volume;
        post.postProcessLayer = layer;
        cameraObject.SetActive(true);
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, layer.antialiasingMode);

        MenuRig.OpenSettings();
        MenuRig.Press(Down, 3);
        MenuRig.Press(Left, 2);
        Scene.Press(Back);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(PostProcessLayer.Antialiasing.None, layer.antialiasingMode);
        Assert.False(volume.enabled);

        MenuRig.OpenSettings();
        MenuRig.Press(Down, 3);
        Scene.Press(Right);
        Scene.Press(Back);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, layer.antialiasingMode);
        Assert.True(volume.enabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void SwitchingLanguageChangesTheTexts_AndALanguageWithNoTableLogsTheMissingFile()
    {
        MenuRig.ToMainMenu();
        MenuRig.Table("english", "SETTINGS_TITLE=Settings", "MENU_OPTIONS=Options");
        MenuRig.Table("spanish", "SETTINGS_TITLE=Ajustes", "MENU_OPTIONS=Opciones");
        LocalizedText menuText = MenuRig.Text("Options", MainMenuBase.instance.transform);
        menuText.StringTableId = "MENU_OPTIONS";
        MenuRig.OpenSettings();
        TMP_Text title = MainMenuBase.instance.optionsMenu.transform.Find("Title").GetComponent<TMP_Text>();

        MenuRig.Press(Down, 6);
        Scene.Press(Right);
        Assert.Equal(LocalizationLanguage.spanish, LocalizationManager.GetLanguage());
        Assert.Equal("Ajustes", title.text);
        Assert.Equal("Opciones", menuText.text.text);
        Assert.Equal(1, PlayerPrefs.GetInt("SETTING_LANGUAGE"));

        Scene.Press(Right);
        Assert.Equal(LocalizationLanguage.french, LocalizationManager.GetLanguage());
        Assert.Contains(Debug.lines, l => l.StartsWith("Error: Cannot find langauge file at: ") && l.EndsWith(Path.Combine("StringTables", "french.json")));
        Assert.Equal("Localized text not found", title.text);
        Scene.NoExceptions();
    }

    [Fact]
    public void SecondPlayersSettingIsStoredUnderItsOwnKey()
    {
        MenuRig.ToMainMenu();
        MenuRig.OpenSettings();
        MenuRig.Press(Down, 11);
        Scene.Press(Right);
        Assert.True(SettingsWardrobe.GetPerPlayerSetting(1).RunIsToggle);
        Assert.False(SettingsWardrobe.GetPerPlayerSetting(0).RunIsToggle);
        Assert.Equal(1, PlayerPrefs.GetInt("P2_SETTING_RUN_TOGGLE"));
        Assert.False(PlayerPrefs.HasKey("SETTING_RUN_TOGGLE"));
        Scene.NoExceptions();
    }

    [Fact]
    public void LanguageFollowsTheSystemLanguageUntilAnotherIsChosen()
    {
        Application.systemLanguage = SystemLanguage.Spanish;
        try
        {
            string dir = MenuRig.ToMainMenu();
            Assert.Equal(LocalizationLanguage.spanish, LocalizationManager.GetLanguage());
            MenuRig.OpenSettings();
            MenuRig.Press(Down, 6);
            Scene.Press(Right);
            Assert.Equal(LanguageSetting.LanguageToInt(LocalizationLanguage.french), PlayerPrefs.GetInt("SETTING_LANGUAGE"));
            Scene.Press(Left);
            // Back on the system language: stored as "follow the system".
            Assert.Equal(-1, PlayerPrefs.GetInt("SETTING_LANGUAGE"));

            Application.systemLanguage = SystemLanguage.German;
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
