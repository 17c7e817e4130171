using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Builds the objects that the game's scenes would hold, as example/ does, on a fresh engine.
static class Scene
{
    /// Resets the engine and points the game's save folder at a new temporary folder, with no preferences stored and no achievement unlocked.
    public static string Fresh()
    {
        PlayerPrefs.DeleteAll();
        Steamworks.Data.Achievement.Triggered.Clear();
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        NewProcess(dir);
        return dir;
    }

    /// What a new process starts with: a fresh engine, input and sound, the game's static state as
    /// it starts (no controller noted for either player), the stand-in's first quality level, and
    /// the given save folder. The preferences stay, as the disk keeps them.
    static void NewProcess(string saveFolder)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Debug.lines.Clear();
        ResetStatics();
        ReInput.Reset();
        FMODUnity.RuntimeManager.Reset();
        ControllerSorter.playerControlDetails = new[] { new PlayerControlDetails(0), new PlayerControlDetails(1) };
        QualitySettings.SetQualityLevel(5);
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.persistentDataPath = saveFolder;
    }

    /// Adds a component to a new object that starts inactive and is then activated, as a scene loads.
    public static T Add<T>(string name, Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// Boots the game as the player does: loads the first scene, whose Loading loads the base scene (example/BaseScene.cs), and runs
    /// frames until the splash screens play. Returns the save folder.
    public static string Boot()
    {
        string dir = Fresh();
        LoadBaseScene();
        return dir;
    }

    /// The next start of the game: a new process on the same save folder and preferences, booted
    /// to the splash screens.
    public static void Restart(string dir)
    {
        NewProcess(dir);
        LoadBaseScene();
    }

    static void LoadBaseScene()
    {
        BaseScene.Register();
        SceneManager.LoadScene(BaseScene.firstScene);
        Assert.True(FramesUntil(() => MainMenuBase.instance != null && MainMenuBase.instance.splashScreenMenu.enabled, 10));
    }

    /// Runs one frame, then the animation clip events the animators were asked for.
    public static void Frame() => BaseScene.Frame();

    public static void Frames(int count) => BaseScene.Frames(count);

    /// Runs frames until the condition holds or the limit is reached; returns whether it holds.
    public static bool FramesUntil(Func<bool> condition, int limit = 1000)
    {
        for (int i = 0; i < limit && !condition(); i++) BaseScene.Frame();
        return condition();
    }

    /// The action's button goes down for one frame, then up (two frames run).
    public static void Press(int actionId, int player = 0) => BaseScene.Press(actionId, player);

    /// The action is held at value (an axis, or 1 for a button) for the given frames, then released (one more frame).
    public static void Hold(int actionId, float value, int frames, int player = 0) => BaseScene.Hold(actionId, value, frames, player);

    /// From the splash screens through the main menu (Begin, one player) into a save slot, until the world is loaded.
    public static void IntoWorld(int slot = 0)
    {
        Press(RewiredConsts.Action.UIConfirm);
        Assert.True(FramesUntil(() => MainMenu.instance.enabled, 200));
        Press(RewiredConsts.Action.UIConfirm);
        Press(RewiredConsts.Action.UIConfirm);
        for (int i = 0; i < slot; i++) Press(RewiredConsts.Action.DPadRight);
        Press(RewiredConsts.Action.UIConfirm);
        Assert.True(FramesUntil(() => BaseManager.gameWorldActive, 200));
    }

    /// Asserts that no game message threw.
    public static void NoExceptions()
    {
        Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Exception: "));
    }

    /// Static game state that outlives Engine.Reset (a fresh process starts without it): flags and
    /// singletons cached in static fields, handlers of destroyed objects, registries of scene objects.
    static void ResetStatics()
    {
        Assembly game = typeof(BaseManager).Assembly;
        foreach (Type type in game.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral) continue;
                Type t = field.FieldType;
                if (!field.IsInitOnly && (typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEngine.Object).IsAssignableFrom(t)))
                    field.SetValue(null, null);
                else if (!t.IsArray && typeof(IList).IsAssignableFrom(t) && HoldsSceneObjects(t))
                    ((IList)field.GetValue(null))?.Clear();
                else if (!t.IsArray && typeof(IDictionary).IsAssignableFrom(t) && HoldsSceneObjects(t))
                    ((IDictionary)field.GetValue(null))?.Clear();
            }
        }
        SetStatic(typeof(SettingsWardrobe), "Iniitialised", false);
        SetStatic(typeof(ControllerManager), "IsInitialized", false);
        BaseManager.gameWorldActive = false;
        GoalManager.readyForStamps = false;
        UIInputManager.currentMenuPlayer = null;
        BaseMultiplayerManager.playerWhoPressedQuit = null;
        BaseMultiplayerManager.playerWhoHonkedToStart = null;
        AchievementManager.achievementSystem = null;
    }

    static bool HoldsSceneObjects(Type collection)
    {
        foreach (Type arg in collection.GetGenericArguments())
            if (typeof(UnityEngine.Object).IsAssignableFrom(arg)) return true;
        return false;
    }

    static void SetStatic(Type type, string property, object value)
    {
        type.GetProperty(property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    // World helpers.

    /// Into the world as the player goes (example/WorldScene.cs): boots, runs atMenu at the splash
    /// screens (settings, save files), goes through the menus with one player or, for two, readies
    /// a second controller, takes save slot 0, waits until the world is ready for geese and honks
    /// them in (unless honkIn is false). Returns player 0's goose.
    public static Goose World(int players = 1, Action atMenu = null, bool honkIn = true)
    {
        Boot();
        atMenu?.Invoke();
        if (players == 1)
        {
            IntoWorld();
        }
        else
        {
            Joystick pad = ReInput.controllers.ConnectJoystick("pad", Guid.NewGuid());
            Press(RewiredConsts.Action.UIConfirm);
            Assert.True(FramesUntil(() => MainMenu.instance.enabled, 200));
            Press(RewiredConsts.Action.UIConfirm);
            Press(RewiredConsts.Action.DPadDown);
            Press(RewiredConsts.Action.UIConfirm);
            Tap(ReInput.controllers.Keyboard, (int)KeyboardKeyCode.Space);
            Tap(pad, 4);
            Assert.True(FramesUntil(() => MainMenuBase.instance.saveMenu.enabled, 60));
            Press(RewiredConsts.Action.UIConfirm);
            Assert.True(FramesUntil(() => BaseManager.gameWorldActive, 200));
        }
        Assert.True(FramesUntil(() => GameManager.instance != null && GameManager.instance.readyForGeese, 300));
        Goose goose = GameManager.instance.allGeese[0];
        if (honkIn)
        {
            Press(RewiredConsts.Action.Honk);
            Assert.True(goose.isActiveAndEnabled);
        }
        return goose;
    }

    /// Presses an element of one controller for a frame, then lets it go.
    public static void Tap(Controller controller, int element)
    {
        controller.SetElement(element, 1f);
        Frame();
        controller.SetElement(element, 0f);
        Frame();
    }

    /// Writes a save slot's file as an earlier session left it.
    public static void WriteSlot(int slot, Action<SaveGameData> fill)
    {
        SaveGameData data = new SaveGameData();
        fill(data);
        new StandaloneSaveSystem().SaveToSlot(slot, data);
    }
}
