/*
 * Drives the in-game UI through whole-world scenes. Each test builds the world with Scene.World,
 * sends Rewired actions or raw controller elements through the Scene helpers, steps frames, then
 * reads menus, time scale, FMOD buses, texts and animators. Settings and save data are changed
 * directly or in the atMenu callback that Scene.World takes while the menu is up. The Diagram
 * helper reads ControllerDiagramManager's private diagram fields, so several tests can check which
 * controller picture is active. Most tests end with Scene.NoExceptions.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

public class GameUITests
{
    [Fact]
    public void PauseStopsTimeAndPausesTheVolumeSettingsBusesAndResumeBringsThemBack()
    {
        Scene.World();
        // The volume is applied before pausing, so the later check sees the applied level: a
        // setting of 3 is expected as a bus volume of 3/9 (about 0.333), kept while the bus is
        // paused.
        SettingsWardrobe.Instance.SfxVolume.Value = 3;
        SettingsWardrobe.Instance.SfxVolume.Apply();
        FMOD.Studio.Bus sfx = RuntimeManager.buses["Bus:/sfx"];
        FMOD.Studio.Bus music = RuntimeManager.buses["Bus:/music"];

        Scene.Press(RewiredConsts.Action.pause);
        // Sampled right after the pause press: with timeScale at 0, the five frames that follow
        // must leave Time.time exactly here.
        float pausedAt = Time.time;
        Scene.Frames(5);

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(pausedAt, Time.time);
        Assert.True(sfx.paused && music.paused);
        Assert.Equal(3 / 9f, sfx.volume);
        Assert.True(InGameUI.instance.pauseMenu.transform.parent.gameObject.activeSelf);
        // The full pause menu has four commands; the exhibition-mode test expects only two.
        Assert.Equal(4, InGameUI.instance.pauseMenu.pauseLittleMenu.menuCommands.Count);

        Scene.Press(RewiredConsts.Action.pause);

        // The second pause press resumes: the time scale is back to 1, time moves on from
        // pausedAt, both buses play again and the game leaves its menu state.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Time.time > pausedAt);
        Assert.False(sfx.paused || music.paused);
        Assert.False(InGameUI.instance.pauseMenu.transform.parent.gameObject.activeSelf);
        Assert.False(BaseManager.instance.isInMenu);
    }

    [Fact]
    public void PauseAndGoalsMenusCloseEachOtherAndBackResumes()
    {
        Scene.World();
        InGameUI ui = InGameUI.instance;
        GameObject pauseParent = ui.pauseMenu.transform.parent.gameObject;

        // The goals menu is opened first, so the pause press has to close it while opening the
        // pause menu.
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
        // a new game starts in the intro; a step ahead the goose walks into the garden
        Scene.World();
        Scene.Hold(RewiredConsts.Action.Move_Y, 1f, 20);
        GoalMenu menu = InGameUI.instance.goalMenu;
        ControllerDiagramManager controls = menu.GetComponentInChildren<ControllerDiagramManager>(true);

        Scene.Press(RewiredConsts.Action.goals);
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The menu opens on the page that GetCurrentPageNumber gives for the area the goose is in,
        // here the garden.
        int opened = menu.littleMenu.currentSelection;
        Assert.Equal(GoalMenu.GetCurrentPageNumber(GoalListArea.Garden), opened);
        // No pad has been used yet, so the controls picture is the keyboard's.
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);

        // One left press is expected to reach page 0. The 60 frames let the page turn run until
        // the page-turn rect's anchorMin.x settles at 0 and the first pip is drawn at twice unit
        // scale.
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
        Scene.World();
        ControllerDiagramManager controls = InGameUI.instance.goalMenu.GetComponentInChildren<ControllerDiagramManager>(true);
        Scene.Press(RewiredConsts.Action.goals);
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);

        // A DualShock 4 is connected and one of its elements is pressed and released, with frames
        // in between, so the pad becomes the controller last used.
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

    [Fact]
    public void ControlsPageLabelsThePadsButtonsWithTheirActions_AndWithTwoPlayersTertiarySwitchesPlayers()
    {
        Scene.World(players: 2);
        ControllerDiagramManager controls = InGameUI.instance.goalMenu.GetComponentInChildren<ControllerDiagramManager>(true);
        // Goals, then one left press and 60 frames of page turn, reach the controls page, which
        // starts on player 1.
        Scene.Press(RewiredConsts.Action.goals);
        Scene.Press(RewiredConsts.Action.DPadLeft);
        Scene.Frames(60);
        Assert.Equal("Player 1", controls.titleText.text.text);
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);

        // With two players, UITertiary moves to player 2, whose page shows the Xbox picture with
        // each button labelled as its action followed by its glyph.
        Scene.Press(RewiredConsts.Action.UITertiary);
        Assert.Equal("Player 2", controls.titleText.text.text);
        GameObject pad = Diagram(controls, "xboxDiagram");
        Assert.True(pad.activeSelf);
        ControllerDiagram diagram = pad.GetComponent<ControllerDiagram>();
        Assert.Equal("Honk [A]", diagram.faceDown.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal("Grab [RB]", diagram.shoulderRight.GetComponentInChildren<TMP_Text>().text);

        Scene.Press(RewiredConsts.Action.UITertiary);
        Assert.Equal("Player 1", controls.titleText.text.text);
        Assert.True(Diagram(controls, "keyboardDiagram").activeSelf);
        Scene.NoExceptions();
    }

    [Fact]
    public void HonkHintShowsOnTheOwlWithTheGlyphOfTheControllerLastUsed()
    {
        Scene.World();
        Owl owl = Object.FindObjectOfType<Owl>();
        // Two frames let the owl show its hint, first with the keyboard and mouse glyphs.
        Scene.Frames(2);
        Assert.True(owl.textField.gameObject.activeInHierarchy);
        Assert.Equal("[RMB] to honk, [LMB] to move to the mouse", owl.textField.text.text);

        Joystick pad = ReInput.controllers.ConnectJoystick("Xbox One Controller", ControllerManager.XBOX_ONE_CONTROLLER_GUID);
        // A tap on the Xbox pad swaps the hint to the pad glyph, and a Space tap on the keyboard
        // swaps it back.
        Scene.Tap(pad, 5);
        Assert.Equal("[A] to honk", owl.textField.text.text);
        Scene.Tap(ReInput.controllers.Keyboard, (int)KeyboardKeyCode.Space);
        Assert.Equal("[RMB] to honk, [LMB] to move to the mouse", owl.textField.text.text);

        Assert.True(Scene.FramesUntil(() => !owl.textField.gameObject.activeInHierarchy, 300));
        Scene.NoExceptions();
    }

    /// <summary>
    /// Reads a private diagram field by reflection and returns its GameObject; a misspelled field
    /// name makes GetField return null and the call throw.
    /// </summary>
    static GameObject Diagram(ControllerDiagramManager m, string field)
    {
        return ((Component)typeof(ControllerDiagramManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m)).gameObject;
    }

    [Fact]
    public void ExhibitionModeStartsOnFreshSaveDataWithTheShortPauseMenu()
    {
        // Runs while the menu is up: slot 0 gets goalCabbage set and exhibition mode is turned on
        // before play starts.
        Scene.World(atMenu: () => {
            Scene.WriteSlot(0, data => data.GetSaveEntry("goalCabbage").boolValue = true);
            BaseManager.instance.gameSettings.isInExhibitionMode = true;
        });

        // The goal written into slot 0 is not seen in play, so the game started from fresh save
        // data.
        Assert.False(SaveGameData.GetBoolValue("goalCabbage"));
        Scene.Press(RewiredConsts.Action.pause);
        PauseMenu pause = InGameUI.instance.pauseMenu;
        // The short pause menu has two commands and two highlight elements, and every object
        // listed to hide in exhibition mode is off.
        Assert.Equal(2, pause.pauseLittleMenu.menuCommands.Count);
        Assert.Equal(2, pause.pauseLittleMenu.highlightElements.Count);
        Assert.All(pause.hideInExhibtionMode, g => Assert.False(g.activeSelf));
        Scene.NoExceptions();
    }

    [Fact]
    public void CheatKeysChangeGameSpeedRaptureAndTeleportOnlyWhenAllowed()
    {
        // Each pass calls Scene.World again. In the first pass the atMenu callback turns cheats
        // off, so each check below expects no effect when allowed is false.
        foreach (bool allowed in new[] { false, true })
        {
            // The example's settings are a development build's, with cheats allowed.
            Goose goose = Scene.World(atMenu: () => { if (!allowed) BaseManager.instance.gameSettings.allowCheats = false; });
            // the next point after the first (the garden): the high street
            TeleportPoint point = GameCollections.Instance.allTeleportPoints[1];
            Brain brain = GameCollections.Instance.allBrains[0];
            Keyboard keys = ReInput.controllers.Keyboard;

            // F1 held sets the time scale to 8, releasing it goes back to 1, and each F2 tap steps
            // it down, first to 0.1 and then to 0.
            keys.SetElement((int)KeyboardKeyCode.F1, 1f);
            Scene.Frames(2);
            Assert.Equal(allowed ? 8f : 1f, Time.timeScale);
            keys.SetElement((int)KeyboardKeyCode.F1, 0f);
            Scene.Frames(1);
            Assert.Equal(1f, Time.timeScale);
            Scene.Tap(keys, (int)KeyboardKeyCode.F2);
            Assert.Equal(allowed ? 0.1f : 1f, Time.timeScale);
            Scene.Tap(keys, (int)KeyboardKeyCode.F2);
            Assert.Equal(allowed ? 0f : 1f, Time.timeScale);
            // Reset by hand so the rest of the pass runs at normal speed rather than at the 0 the
            // last F2 left.
            Time.timeScale = 1f;

            // F5 sets the gardener's brain object inactive, and F6 moves the goose to within 0.5
            // of the teleport point, each only when allowed.
            Scene.Tap(keys, (int)KeyboardKeyCode.F5);
            Assert.Equal(!allowed, brain.gameObject.activeSelf);

            Scene.Tap(keys, (int)KeyboardKeyCode.F6);
            Assert.Equal(allowed, Vector3.Distance(goose.transform.position, point.transform.position) < 0.5f);
            Scene.NoExceptions();
        }
    }

    [Fact]
    public void TheGooseComingInRaisesTheIntroTitleAndPeckingTheGoldenBellRunsTheFinaleToTheCredits()
    {
        Goose goose = Scene.World();
        Assert.True(Object.FindObjectOfType<IntroTitleSequence>().myAnimator.GetBool(IntroTitleSequence.triggerParamName));

        FinaleCreditsSequence finale = InGameUI.instance.finaleCreditsSequence;
        Transform bell = Object.FindObjectsOfType<EventSwitchEffect>().Single(e => e.eventId == finale.beginSequenceEventName).transform;
        // Puts the goose on the ground 0.4 short of the bell in z: a bell at (2, 1.5, 6) puts it
        // at (2, 0, 5.6).
        goose.transform.position = bell.position + new Vector3(0f, -bell.position.y, -0.4f);
        Scene.Frames(2);
        Assert.False(finale.sequenceIsPlaying);
        // Pecking the bell starts the finale: its animator gets the begin trigger, the in-game UI
        // is disabled and every brain avoids visiting.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.True(finale.sequenceIsPlaying);
        Assert.Equal("beginFinaleCreditsSequence", finale.myAnimator.lastTrigger);
        Assert.False(InGameUI.instance.enabled);
        Assert.True(GameCollections.Instance.allBrains.All(b => b.avoidVisiting));

        // The finale's clip plays: the tour takes the goose away, awards the finale's goal and
        // rolls the credits, whose end ends the finale.
        Assert.True(Scene.FramesUntil(() => finale.finaleCredits.gameObject.activeSelf, 300));
        Assert.False(goose.isActiveAndEnabled);
        Assert.True(GoalManager.GetGoalByName("goalFinale").awarded);
        // The finale may take up to 1200 frames. After it the credits are off, the UI is back on,
        // the camera follows the gardener when idle and no brain avoids visiting.
        Assert.True(Scene.FramesUntil(() => !finale.sequenceIsPlaying, 1200));
        Assert.False(finale.finaleCredits.gameObject.activeSelf);
        Assert.Equal("jumpToCreditsOver", finale.myAnimator.lastTrigger);
        Assert.True(InGameUI.instance.enabled);
        Assert.Equal(Folk.gardener, GameManager.instance.cameraManager.followWhenIdle);
        Assert.DoesNotContain(GameCollections.Instance.allBrains, b => b.avoidVisiting);

        // A honk gives the goose back.
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.True(goose.isActiveAndEnabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void PlayTimerAndDemoTimerTextsCountAndMultiplayerTogglerFollowsThePlayerCount()
    {
        Scene.World();
        TMP_Text playText = Object.FindObjectOfType<GameTimerText>().textField;
        DemoTimerText demoTimer = Object.FindObjectOfType<DemoTimerText>();
        TeachingSwitchEffect teaching = demoTimer.teaching;
        // The demo timer text reads the same timer object that GoalManager uses for its speedy
        // goal.
        Assert.Same(GoalManager.instance.speedyGoalTimer, demoTimer.timer);
        Scene.Frames(50);

        float time = GameManager.instance.totalPlayTime;
        Assert.True(time > 1f);
        // The expected text is built from totalPlayTime as whole seconds, then the fraction times
        // 60: 1.25 s gives 75 % 60 = 15, so "00:00:01:15".
        Assert.Equal(string.Format("00:00:{0:00}:{1:00}", (int)time, (int)(time * 60 % 60)), playText.text);
        // Seconds left are rounded up, so a timeLeft of 599.2 still reads "600 seconds left"; the
        // next check passes only once the text shows a lower count.
        Assert.Equal(Mathf.Ceil(GoalManager.instance.speedyGoalTimer.timeLeft) + " seconds left", teaching.textKey);
        Assert.NotEqual("600 seconds left", teaching.textKey);

        MultiplayerToggler toggler = Object.FindObjectOfType<MultiplayerToggler>();
        Assert.True(toggler.onInSingleplayer.gameObject.activeSelf);
        Assert.False(toggler.onInMultiplayer.gameObject.activeSelf);
        Assert.StartsWith(toggler.materialOnInSingleplayer.name, toggler.myRenderer.materials[0].name);

        // After the preferred count changes to two, the toggler is switched off and on again
        // before its objects and material are expected to show multiplayer.
        BaseMultiplayerManager.instance.preferredPlayerCount = 2;
        toggler.gameObject.SetActive(false);
        toggler.gameObject.SetActive(true);
        Assert.False(toggler.onInSingleplayer.gameObject.activeSelf);
        Assert.True(toggler.onInMultiplayer.gameObject.activeSelf);
        Assert.StartsWith(toggler.materialOnInMultiplayer.name, toggler.myRenderer.materials[0].name);
        Scene.NoExceptions();
    }

    [Fact]
    public void MenuSpacerKeepsAnItemsPositionOnA16By9Screen()
    {
        Scene.World();
        // A menu spacer is added at local position (3, 2, 0), and one frame later the position is
        // expected to be unchanged.
        MenuSpacer spacer = Scene.Add<MenuSpacer>("spaced item", s => s.transform.localPosition = new Vector3(3f, 2f, 0f));
        Scene.Frame();
        Assert.Equal(new Vector3(3f, 2f, 0f), spacer.transform.localPosition);
    }
}
