using System.Linq;
using System.Reflection;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

/// Brings the game from the base scene into the world with player 0's goose honked in.
static class InWorld
{
    public static void Enter(System.Action<GameSettings> settings = null)
    {
        // A fresh process starts with no controller noted for either player.
        ControllerSorter.playerControlDetails = new[] { new PlayerControlDetails(0), new PlayerControlDetails(1) };
        Steamworks.Data.Achievement.Triggered.Clear();
        Scene.Boot();
        settings?.Invoke(BaseManager.instance.gameSettings);
        Scene.IntoWorld();
        Assert.True(Scene.FramesUntil(() => GameManager.instance.readyForGeese, 200));
        // The speed challenges' timer, which the goal pages read.
        GoalManager.instance.speedyGoalTimer = Add<TimerSwitchTrigger>("speedy goal timer", null, t => {
            t.switchReference.directReference = WorldScene.peckSwitch;
            t.timeToWait = 600f;
            t.tickUpWhenInThisState = -1;
        });
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.True(GameManager.instance.allGeese[0].isActiveAndEnabled);
    }

    /// Adds a component on a new inactive object under parent, lets setFields fill it, then activates it.
    public static T Add<T>(string name, Transform parent, System.Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// Sets a private serialized field, as the scene's serializer would.
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}

public class GameUITests
{
    [Fact]
    public void PauseStopsTimeAndPausesTheVolumeSettingsBusesAndResumeBringsThemBack()
    {
        InWorld.Enter();
        SettingsWardrobe.Instance.SfxVolume.Value = 3;
        SettingsWardrobe.Instance.SfxVolume.Apply();
        FMOD.Studio.Bus sfx = RuntimeManager.buses["Bus:/sfx"];
        FMOD.Studio.Bus music = RuntimeManager.buses["Bus:/music"];

        Scene.Press(RewiredConsts.Action.pause);
        float pausedAt = Time.time;
        Scene.Frames(5);

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(pausedAt, Time.time);
        Assert.True(sfx.paused && music.paused);
        Assert.Equal(3 / 9f, sfx.volume);
        Assert.True(InGameUI.instance.pauseMenu.transform.parent.gameObject.activeSelf);
        Assert.Equal(4, InGameUI.instance.pauseMenu.pauseLittleMenu.menuCommands.Count);

        Scene.Press(RewiredConsts.Action.pause);

        Assert.Equal(1f, Time.timeScale);
        Assert.True(Time.time > pausedAt);
        Assert.False(sfx.paused || music.paused);
        Assert.False(InGameUI.instance.pauseMenu.transform.parent.gameObject.activeSelf);
        Assert.False(BaseManager.instance.isInMenu);
    }

    [Fact]
    public void PauseAndGoalsMenusCloseEachOtherAndBackResumes()
    {
        InWorld.Enter();
        InGameUI ui = InGameUI.instance;
        GameObject pauseParent = ui.pauseMenu.transform.parent.gameObject;

        Scene.Press(RewiredConsts.Action.goals);
        Assert.True(ui.goalMenu.gameObject.activeSelf);
        Scene.Press(RewiredConsts.Action.pause);
        Assert.True(pauseParent.activeSelf);
        Assert.False(ui.goalMenu.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Scene.Press(RewiredConsts.Action.UIBack);
        Assert.False(pauseParent.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Scene.NoExceptions();
    }

    [Fact]
    public void GoalsMenuOpensPagesToTheControlsPageAndCloses()
    {
        InWorld.Enter(s => s.spawnArea = GoalListArea.Intro);
        SwitchEventManager.TriggerEvent("enterAreaGarden");
        GoalMenu menu = InGameUI.instance.goalMenu;
        ControllerDiagramManager controls = AddControlsPage(menu.transform);

        Scene.Press(RewiredConsts.Action.goals);
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        int opened = menu.littleMenu.currentSelection;
        Assert.Equal(GoalMenu.GetCurrentPageNumber(GoalListArea.Garden), opened);
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);

        Scene.Press(RewiredConsts.Action.DPadLeft);
        Scene.Frames(60);
        Assert.Equal(0, menu.littleMenu.currentSelection);
        Assert.Equal(0f, menu.pageTurnTransform.anchorMin.x, 3);
        Assert.Equal(Vector3.one * 2, menu.pips[0].localScale);

        Scene.Press(RewiredConsts.Action.goals);
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Scene.NoExceptions();
    }

    [Fact]
    public void ControlsPageShowsThePictureOfTheControllerLastUsed()
    {
        InWorld.Enter();
        ControllerDiagramManager controls = AddControlsPage(InGameUI.instance.goalMenu.transform);
        Scene.Press(RewiredConsts.Action.goals);
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);

        Joystick pad = ReInput.controllers.ConnectJoystick("DualShock 4", ControllerManager.DS4_CONTROLLER_GUID, true);
        pad.SetElement(4, 1f);
        Scene.Frames(2);
        pad.SetElement(4, 0f);
        Scene.Frames(2);

        Assert.True(Diagram(controls, "ds4Diagram").activeSelf);
        Assert.False(Diagram(controls, "keyboardDiagram").activeSelf);
        Assert.False(Diagram(controls, "xboxDiagram").activeSelf);
        Scene.NoExceptions();
    }

    static readonly string[] diagramFields = { "switchScreenDiagram", "switchJoyconsDiagram", "switchSingleJoyconLDiagram",
        "switchSingleJoyconRDiagram", "switchProDiagram", "ds4Diagram", "xboxDiagram" };

    /// The goal menu's controls page: a title and one picture for each kind of controller.
    static ControllerDiagramManager AddControlsPage(Transform goalMenu)
    {
        return InWorld.Add<ControllerDiagramManager>("controls page", goalMenu, m => {
            m.singlePlayerTitle = "CONTROLS_TITLE";
            m.titleText = InWorld.Add<TextMeshPro>("title", m.transform).gameObject.AddComponent<LocalizedText>();
            InWorld.SetField(m, "keyboardDiagram", InWorld.Add<KeyboardMouseDiagram>("keyboard", m.transform, k => {
                foreach (string button in new[] { "leftMouseButton", "rightMouseButton", "middleMouseButton" })
                {
                    InWorld.SetField(k, button, InWorld.Add<ControllerDiagramAction>(button, k.transform, a =>
                        InWorld.SetField(a, "actionLabel", a.gameObject.AddComponent<TextMeshPro>().gameObject.AddComponent<LocalizedText>())));
                }
            }));
            foreach (string field in diagramFields)
            {
                InWorld.SetField(m, field, InWorld.Add<ControllerDiagram>(field, m.transform, d => {
                    GameObject dynamic = new GameObject("dynamic");
                    dynamic.transform.SetParent(d.transform, false);
                    InWorld.SetField(d, "dynamicDiagram", dynamic);
                }));
            }
        });
    }

    static GameObject Diagram(ControllerDiagramManager m, string field)
    {
        return ((Component)typeof(ControllerDiagramManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m)).gameObject;
    }

    [Fact]
    public void ExhibitionModeStartsOnFreshSaveDataWithTheShortPauseMenu()
    {
        string dir = Scene.Fresh();
        Scene.Base();
        Scene.Add<GameManager>("GameManager");
        SaveManager.SetSlot(0);
        SaveGameData.SetBoolValue("goalCabbage", true);

        InWorld.Enter(s => { s.isInExhibitionMode = true; Application.persistentDataPath = dir; });

        Assert.False(SaveGameData.GetBoolValue("goalCabbage"));
        Scene.Press(RewiredConsts.Action.pause);
        PauseMenu pause = InGameUI.instance.pauseMenu;
        Assert.Equal(2, pause.pauseLittleMenu.menuCommands.Count);
        Assert.Equal(2, pause.pauseLittleMenu.highlightElements.Count);
        Assert.All(pause.hideInExhibtionMode, g => Assert.False(g.activeSelf));
        Scene.NoExceptions();
    }

    [Fact]
    public void CheatsChangeGameSpeedRaptureAndTeleportOnlyWhenAllowed()
    {
        foreach (bool allowed in new[] { false, true })
        {
            InWorld.Enter(s => s.allowCheats = allowed);
            InWorld.Add<GameSpeedManager>("GameSpeedManager", null);
            InWorld.Add<CheatManager>("CheatManager", null);
            TeleportPoint point = InWorld.Add<TeleportPoint>("teleport", null, t => t.transform.position = new Vector3(40f, 0f, 7f));
            Brain brain = GameCollections.Instance.allBrains[0];
            Goose goose = GameManager.instance.allGeese[0];
            Player system = ReInput.players.GetPlayer("System");
            // the person's feet hold the trackers of the ground they step on
            foreach (GooseFoot foot in brain.GetComponentsInChildren<GooseFoot>(true))
            {
                foot.surfaceTracker = foot.surfaceTracker ?? foot.gameObject.AddComponent<SurfaceTracker>();
            }

            system.SetButton(RewiredConsts.Action.turbo, true);
            Scene.Frames(2);
            Assert.Equal(allowed ? 8f : 1f, Time.timeScale);
            system.SetButton(RewiredConsts.Action.turbo, false);
            Scene.Frames(1);
            Assert.Equal(1f, Time.timeScale);
            Scene.Press(RewiredConsts.Action.slowmo, ReInput.SystemPlayerId);
            Assert.Equal(allowed ? 0.1f : 1f, Time.timeScale);
            Scene.Press(RewiredConsts.Action.slowmo, ReInput.SystemPlayerId);
            Assert.Equal(allowed ? 0f : 1f, Time.timeScale);
            Time.timeScale = 1f;

            Scene.Press(RewiredConsts.Action.rapture, ReInput.SystemPlayerId);
            Assert.Equal(!allowed, brain.gameObject.activeSelf);

            Scene.Press(RewiredConsts.Action.teleportUp);
            Assert.Equal(allowed, Vector3.Distance(goose.transform.position, point.transform.position) < 0.5f);
            Scene.NoExceptions();
        }
    }

    [Fact]
    public void FinaleSequenceRunsOnItsEventAndEndsWithTheCreditsAndIntroTitleRunsOnItsEvent()
    {
        InWorld.Enter();
        FinaleCreditsSequence finale = InGameUI.instance.finaleCreditsSequence;
        Animator introAnimator = null;
        InWorld.Add<IntroTitleSequence>("IntroTitleSequence", null, s => s.myAnimator = introAnimator = s.gameObject.AddComponent<Animator>());
        Scene.Frames(1);

        SwitchEventManager.TriggerEvent(IntroTitleSequence.triggerParamName);
        Assert.True(introAnimator.GetBool(IntroTitleSequence.triggerParamName));

        SwitchEventManager.TriggerEvent(finale.beginSequenceEventName);
        Assert.True(finale.sequenceIsPlaying);
        Assert.True(finale.myAnimator.GetBool("beginFinaleCreditsSequence"));
        Assert.False(InGameUI.instance.enabled);
        Assert.True(GameCollections.Instance.allBrains.All(b => b.avoidVisiting));
        SwitchEventManager.TriggerEvent(finale.beginSequenceEventName);
        Assert.Contains("Warning: trying to start finale sequence again before the first has finished", Debug.lines);

        // the animation's events
        finale.SetCameraToRestingPosition();
        finale.StartCreditsScroll();
        Assert.True(finale.finaleCredits.gameObject.activeSelf);
        Scene.Frames(5);
        finale.finaleCredits.CreditsOver();

        Assert.False(finale.sequenceIsPlaying);
        Assert.False(finale.finaleCredits.gameObject.activeSelf);
        Assert.True(finale.myAnimator.GetBool("jumpToCreditsOver"));
        Assert.True(InGameUI.instance.enabled);
        Assert.Equal(Folk.gardener, GameManager.instance.cameraManager.followWhenIdle);
        Assert.DoesNotContain(GameCollections.Instance.allBrains, b => b.avoidVisiting);
        Scene.NoExceptions();
    }

    [Fact]
    public void PlayTimerAndDemoTimerTextsCountAndMultiplayerTogglerFollowsThePlayerCount()
    {
        InWorld.Enter();
        TextMeshPro playText = InWorld.Add<TextMeshPro>("play timer", null);
        InWorld.Add<GameTimerText>("play timer", null, t => t.textField = playText);
        TeachingSwitchEffect teaching = InWorld.Add<TeachingSwitchEffect>("teaching", null);
        InWorld.Add<DemoTimerText>("demo timer", null, t => {
            t.teaching = teaching;
            t.textWithTag = "<seconds> seconds left";
            t.dontLocalize = true;
            t.timer = GoalManager.instance.speedyGoalTimer;
        });
        Scene.Frames(50);

        float time = GameManager.instance.totalPlayTime;
        Assert.True(time > 1f);
        Assert.Equal(string.Format("00:00:{0:00}:{1:00}", (int)time, (int)(time * 60 % 60)), playText.text);
        Assert.Equal(Mathf.Ceil(GoalManager.instance.speedyGoalTimer.timeLeft) + " seconds left", teaching.textKey);
        Assert.NotEqual("600 seconds left", teaching.textKey);

        Material single = new Material((Shader)null) { name = "single" }, multi = new Material((Shader)null) { name = "multi" };
        MultiplayerToggler toggler = InWorld.Add<MultiplayerToggler>("toggler", null, t => {
            t.onInSingleplayer = new GameObject("single").transform;
            t.onInMultiplayer = new GameObject("multi").transform;
            t.myRenderer = t.gameObject.AddComponent<MeshRenderer>();
            t.myRenderer.materials = new[] { new Material((Shader)null) };
            t.materialOnInSingleplayer = single;
            t.materialOnInMultiplayer = multi;
        });
        Assert.True(toggler.onInSingleplayer.gameObject.activeSelf);
        Assert.False(toggler.onInMultiplayer.gameObject.activeSelf);
        Assert.StartsWith("single", toggler.myRenderer.materials[0].name);

        BaseMultiplayerManager.instance.preferredPlayerCount = 2;
        toggler.gameObject.SetActive(false);
        toggler.gameObject.SetActive(true);
        Assert.False(toggler.onInSingleplayer.gameObject.activeSelf);
        Assert.True(toggler.onInMultiplayer.gameObject.activeSelf);
        Assert.StartsWith("multi", toggler.myRenderer.materials[0].name);
        Scene.NoExceptions();
    }
}
