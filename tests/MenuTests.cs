/*
 * Drives each menu with single presses, held buttons and taps, then checks which screen is
 * enabled, the current selection, the save files on disk, the loaded scenes, the time scale and
 * the count of quit requests. Most tests enter through ToMainMenu, which confirms past the splash,
 * or through ToSaveMenu, which adds two confirms for Begin and one player. Pause-menu tests start
 * from IntoWorldAndPause instead. The mouse tests place the pointer on an entry with PointAt,
 * which steps a frame so the event system sees the pointer over it before the next tap.
 */
using System;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Action = RewiredConsts.Action;

/// The main menu's screens and the pause menu's quit and restart, driven through the Rewired
/// stand-in on the base scene (and the world scene once a save slot is chosen).
public class MenuTests
{
    static MainMenuBase Menu => MainMenuBase.instance;

    static void ToMainMenu()
    {
        Scene.Boot();
        Scene.Press(Action.UIConfirm);
        // The main menu is enabled some frames after the confirm, not on it, so the wait polls for
        // up to 200 frames.
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 200));
    }

    static void ToSaveMenu()
    {
        ToMainMenu();
        Scene.Press(Action.UIConfirm); // Begin
        Scene.Press(Action.UIConfirm); // one player
        Assert.True(Menu.saveMenu.enabled);
    }

    /// <summary>
    /// Slot n's file is savegame&lt;n&gt;.save in the persistent data path; for example, slot 0 is
    /// savegame0.save.
    /// </summary>
    static string SlotFile(int slot) => Path.Combine(Application.persistentDataPath, "savegame" + slot + ".save");

    [Fact]
    public void BootPlaysSplashAndAcceptSkipsToMainMenu()
    {
        Scene.Boot();
        Assert.NotNull(BaseManager.instance.players);
        Assert.True(BaseManager.instance.isInMenu);
        Assert.True(Menu.splashScreenMenu.enabled);
        Assert.False(Menu.mainMenu.enabled);

        Scene.Press(Action.UIConfirm);
        // Two fades of the stand-in's wipe length, well before the splash's own end.
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 60));
        Assert.False(Menu.splashScreenMenu.enabled);
        Assert.Same(Menu.mainMenu, Menu.currentScreen);
        // Pressing down moves the main menu's selection from 0 to 1.
        Scene.Press(Action.DPadDown);
        Assert.Equal(1, Menu.mainMenu.littleMenu.currentSelection);
        Scene.NoExceptions();
    }

    [Fact]
    public void SplashEndsByItselfWhenNotSkipped()
    {
        Scene.Boot();
        // Runs to 10 frames short of the splash length, which is splashLength seconds divided by
        // the frame time. The menu must then appear within 20 more frames, so the splash ends
        // close to its own length.
        Scene.Frames((int)(BaseScene.splashLength / Engine.frameTime) - 10);
        Assert.False(Menu.mainMenu.enabled);
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 20));
        Scene.NoExceptions();
    }

    [Fact]
    public void ChoosingOneOrTwoPlayersLeadsToSaveMenuAfterBothAreReady()
    {
        ToMainMenu();
        // Begin opens the player-number screen; confirming its first entry picks one player and
        // goes straight to the save menu.
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.playerNumberMenu.enabled);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.saveMenu.enabled);
        Assert.Equal(1, BaseMultiplayerManager.instance.preferredPlayerCount);

        // Back returns to the player count. A joystick is connected so the second player has a
        // controller for the ready check.
        Scene.Press(Action.UIBack);
        Assert.True(Menu.playerNumberMenu.enabled);
        Joystick pad = ReInput.controllers.ConnectJoystick("pad", Guid.NewGuid());
        Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.readyMenu.enabled);
        // Each player readies with a tap on a different controller: the keyboard's Space and the
        // pad's button 4.
        Scene.Tap(ReInput.controllers.Keyboard, (int)KeyboardKeyCode.Space);
        Scene.Tap(pad, 4);
        Assert.True(Scene.FramesUntil(() => Menu.saveMenu.enabled, 60));
        Assert.True(BaseMultiplayerManager.isMultiplayer);
        // The pad tapped for the second user ends up assigned to player index 1.
        Assert.True(ReInput.players.GetPlayer(1).controllers.ContainsController(pad));
        // every step made its sound
        Assert.DoesNotContain(Debug.lines, l => l.Contains("no event was provided"));
        Scene.NoExceptions();
    }

    [Fact]
    public void ReadyCheckWithoutSecondControllerWaitsAndBackLeavesIt()
    {
        ToMainMenu();
        Scene.Press(Action.UIConfirm);
        // The second entry, two players, is chosen with no joystick connected.
        Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        Scene.Tap(ReInput.controllers.Keyboard, (int)KeyboardKeyCode.Space);
        Scene.Frames(60);
        Assert.Equal(ReadyMenuUserState.Ready, Menu.readyMenu.users[0].state);
        // Only the keyboard exists, so the second user's state is noControllerAvailable, and the
        // check keeps waiting after 60 frames.
        Assert.Equal(ReadyMenuUserState.noControllerAvailable, Menu.readyMenu.users[1].state);
        Assert.True(Menu.readyMenu.enabled);

        // Player 1 un-readies with back, then back again leaves the check.
        Scene.Press(Action.UIBack);
        Assert.Equal(ReadyMenuUserState.NotReady, Menu.readyMenu.users[0].state);
        Scene.Press(Action.UIBack);
        Assert.False(Menu.readyMenu.enabled);
        Assert.True(Menu.playerNumberMenu.enabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void ChoosingASaveSlotLoadsItsDataAndTheWorld()
    {
        ToSaveMenu();
        // Slot 1 is written before it is chosen, so reading back 7 shows its data was loaded.
        Scene.WriteSlot(1, data => data.GetSaveEntry("apples").intValue = 7);
        // One step right moves from slot 0 to slot 1.
        Scene.Press(Action.DPadRight);
        Scene.Press(Action.UIConfirm);
        Assert.True(Scene.FramesUntil(() => BaseManager.gameWorldActive, 60));
        Assert.Equal(1, SaveManager.instance.currentSlot);
        Assert.Equal(7, SaveGameData.GetIntValue("apples"));
        Assert.True(SceneManager.GetSceneByPath(SceneList.mainScene).isLoaded);
        Assert.NotNull(GameManager.instance);
        // Once the world is active, the menu object is deactivated and the base manager leaves
        // menu mode.
        Assert.False(Menu.gameObject.activeSelf);
        Assert.False(BaseManager.instance.isInMenu);
        Scene.NoExceptions();
    }

    [Fact]
    public void AGameContinuedAfterTheGooseWalkedIntoTheGardenStartsItInTheGarden()
    {
        Scene.World();
        // Forty frames of walking forward take the goose from the intro into the garden, which is
        // recorded as the most recent area.
        Scene.Hold(Action.Move_Y, 1f, 40);
        Assert.Equal(GoalListArea.Garden, AreaTracker.mostRecentArea);

        // Restart keeps the persistent data, so the second start reads the area saved by the
        // first.
        Scene.Restart(Application.persistentDataPath);
        Scene.IntoWorld();
        Assert.True(Scene.FramesUntil(() => GameManager.instance.readyForGeese, 300));
        Scene.Press(Action.Honk);
        Assert.Equal(GoalListArea.Garden, AreaTracker.mostRecentArea);
        GooseSpawn spawn = Array.Find(UnityEngine.Object.FindObjectsOfType<GooseSpawn>(), s => s.area == GoalListArea.Garden);
        // The goose must stand within 1 cm of the garden's spawn point.
        Assert.True(Vector3.Distance(spawn.transform.position, GameManager.instance.allGeese[0].transform.position) < 0.01f);
        Scene.NoExceptions();
    }

    [Fact]
    public void ErasingASlotDeletesItsFileAndEmptySlotsCannotBePicked()
    {
        ToSaveMenu();
        Scene.WriteSlot(0, data => data.GetSaveEntry("apples").intValue = 1);
        // Selection 3 on the save menu opens the erase screen, which starts at the same index.
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadRight);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.eraseSelectMenu.enabled);
        Assert.Equal(3, Menu.eraseSelectMenu.littleMenu.currentSelection);

        Scene.Press(Action.DPadLeft); // slot 3: no file
        // Confirming a slot with no file keeps the erase selection open, and no confirm screen
        // appears.
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.eraseSelectMenu.enabled);
        Assert.False(Menu.eraseConfirmMenu.enabled);

        // Two more steps left reach selection 0, the slot written above.
        Scene.Press(Action.DPadLeft);
        Scene.Press(Action.DPadLeft);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.eraseConfirmMenu.enabled);
        // Up moves off the confirm screen's first selection to the erase choice.
        Scene.Press(Action.DPadUp);
        Scene.Press(Action.UIConfirm);
        Assert.False(File.Exists(SlotFile(0)));
        Assert.True(Menu.saveMenu.enabled);
        // The file is gone, and the save menu comes back with slot 0 selected.
        Assert.Equal(0, Menu.saveMenu.littleMenu.currentSelection);
        Scene.NoExceptions();
    }

    [Fact]
    public void BackingOutOfEraseKeepsTheFile()
    {
        ToSaveMenu();
        Scene.WriteSlot(0, data => data.GetSaveEntry("apples").intValue = 1);
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadRight);
        Scene.Press(Action.UIConfirm);
        // Three steps left from 3 reach slot 0, which has a file.
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadLeft);
        Scene.Press(Action.UIConfirm);
        Scene.Press(Action.UIConfirm); // the confirm screen opens on Back
        Assert.True(File.Exists(SlotFile(0)));
        Assert.True(Menu.saveMenu.enabled);
        // Backing out returns to the save menu at selection 3, the entry the erase started from.
        Assert.Equal(3, Menu.saveMenu.littleMenu.currentSelection);
        Scene.NoExceptions();
    }

    [Fact]
    public void CreditsRunAndReturnToMainMenu()
    {
        ToMainMenu();
        Scene.Press(Action.DPadDown);
        Scene.Press(Action.DPadDown);
        // Two steps down select the third entry, which starts the credits.
        Scene.Press(Action.UIConfirm);
        Assert.False(Menu.mainMenu.enabled);
        Assert.True(Scene.FramesUntil(() => Menu.creditsMenu.gameObject.activeSelf, 100));
        // The credits run to their end by themselves within 1100 frames and then hand back to the
        // main menu.
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 1100));
        Assert.False(Menu.creditsMenu.gameObject.activeSelf);
        Assert.Same(Menu.mainMenu, Menu.currentScreen);
        Scene.NoExceptions();
    }

    [Fact]
    public void CreditsSpeedFollowsHeldButtonsOnceReleasedAndRewindLeavesBackwards()
    {
        ToMainMenu();
        Scene.Press(Action.DPadDown);
        Scene.Press(Action.DPadDown);
        Player p = ReInput.players.GetPlayer(0);
        // This animator carries the credits' speed float and the leave-backwards flag checked
        // below.
        Animator animator = Menu.UIWorldAnimator;

        // The accept that opened the credits is still held: no fast forward until it is let go.
        p.SetButton(Action.UIConfirm, true);
        Assert.True(Scene.FramesUntil(() => Menu.creditsMenu.gameObject.activeSelf, 100));
        Scene.Frames(2);
        // The hold began before the credits opened, so the speed stays at 1.
        Assert.Equal(1f, animator.GetFloat("CreditsSpeed"));
        p.SetButton(Action.UIConfirm, false);
        Scene.Frames(2);
        p.SetButton(Action.UIConfirm, true);
        Scene.Frames(2);
        // A fresh hold of confirm doubles the speed to 2.
        Assert.Equal(2f, animator.GetFloat("CreditsSpeed"));
        p.SetButton(Action.UIBack, true);
        Scene.Frames(2);
        // Back held together with confirm cancels out to speed 1; with confirm let go, back alone
        // runs the credits at -1.
        Assert.Equal(1f, animator.GetFloat("CreditsSpeed"));
        p.SetButton(Action.UIConfirm, false);
        Scene.Frames(2);
        Assert.Equal(-1f, animator.GetFloat("CreditsSpeed"));

        // Running backwards ends the credits early, within 200 frames, and they leave by the
        // backwards route.
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 200));
        Assert.False(Menu.creditsMenu.gameObject.activeSelf);
        Assert.True(animator.GetBool("LeaveCreditsBackwards"));
        Scene.NoExceptions();
    }

    [Fact]
    public void QuitConfirmAsksTheApplicationToQuit()
    {
        ToMainMenu();
        // The count before the action is kept so the check below sees only this test's request.
        int before = Application.quitRequests;
        // Three steps down select the fourth entry, which opens the quit confirm.
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.quitConfirmMenu.enabled);
        // The confirm screen opens on Back, so up moves to the quit choice.
        Scene.Press(Action.DPadUp);
        Scene.Press(Action.UIConfirm);
        Assert.Equal(before + 1, Application.quitRequests);
        Scene.NoExceptions();
    }

    [Fact]
    public void QuitConfirmOpensOnBackSoAcceptReturnsWithoutQuitting()
    {
        ToMainMenu();
        int before = Application.quitRequests;
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        // The second confirm takes Back and returns to the main menu without adding a quit
        // request.
        Scene.Press(Action.UIConfirm);
        Assert.False(Menu.quitConfirmMenu.enabled);
        Assert.True(Menu.mainMenu.enabled);
        Assert.Equal(before, Application.quitRequests);
        Scene.NoExceptions();
    }

    /// Into the world with the goose honked in, and the pause menu open.
    static void IntoWorldAndPause()
    {
        Scene.World();
        Scene.Press(Action.pause);
        Assert.True(InGameUI.instance.pauseMenu.enabled);
    }

    [Fact]
    public void QuitToMainMenuUnloadsTheWorldAndOpensTheMenu()
    {
        IntoWorldAndPause();
        // Three steps down reach the pause menu's quit entry. On the wait menu, left then moves
        // off Back to the quit choice.
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        Assert.True(InGameUI.instance.quitWaitMenu.enabled);
        Scene.Press(Action.DPadLeft);
        Scene.Press(Action.UIConfirm);
        Assert.True(Scene.FramesUntil(() => Menu.gameObject.activeSelf, 60));
        Assert.False(SceneManager.GetSceneByPath(SceneList.mainScene).isLoaded);
        // After quitting, only the base scene is loaded, no GameManager exists, and the time scale
        // is 1 again, although pausing had set it to 0.
        Assert.Null(GameManager.instance);
        Assert.False(BaseManager.gameWorldActive);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.True(Menu.mainMenu.enabled);
        Assert.False(Menu.splashScreenMenu.enabled);
        Assert.True(BaseManager.instance.isInMenu);
        Assert.Equal(1f, Time.timeScale);
        Scene.NoExceptions();
    }

    [Fact]
    public void RestartReloadsTheWorld()
    {
        IntoWorldAndPause();
        GameManager before = GameManager.instance;
        // One step down reaches the restart entry.
        Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        Assert.True(InGameUI.instance.resetWaitMenu.enabled);
        Scene.Press(Action.DPadLeft);
        Scene.Press(Action.UIConfirm);
        // A GameManager that is neither null nor the old one shows the world was loaded afresh;
        // two scenes are loaded again.
        Assert.True(Scene.FramesUntil(() => GameManager.instance != before && GameManager.instance != null, 60));
        Assert.True(BaseManager.gameWorldActive);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.False(Menu.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Scene.NoExceptions();
    }

    [Fact]
    public void WaitMenuOpensOnBackWhichReturnsToThePauseMenu()
    {
        IntoWorldAndPause();
        for (int i = 0; i < 3; i++) Scene.Press(Action.DPadDown);
        Scene.Press(Action.UIConfirm);
        // The second confirm takes the wait menu's Back, so the game stays paused with a time
        // scale of 0.
        Scene.Press(Action.UIConfirm);
        Assert.False(InGameUI.instance.quitWaitMenu.enabled);
        Assert.True(InGameUI.instance.pauseMenu.enabled);
        Assert.True(BaseManager.gameWorldActive);
        Assert.Equal(0f, Time.timeScale);
        Scene.NoExceptions();
    }

    /// The pointer moved onto what the interface camera shows of the target (one frame runs).
    static void PointAt(Transform target)
    {
        Camera camera = Menu.GetComponentInParent<Canvas>().worldCamera;
        // Viewport coordinates run from 0 to 1 and are scaled by the camera's pixel size; for
        // example, (0.5, 0.5) on a 1920×1080 camera becomes (960, 540). The camera is the menu
        // canvas's camera, the same one the event system uses for objects under that canvas.
        Vector3 v = camera.WorldToViewportPoint(target.position);
        ReInput.controllers.Mouse.screenPosition = new Vector2(v.x * camera.pixelWidth, v.y * camera.pixelHeight);
        Scene.Frame();
    }

    static Transform Entry(MonoBehaviour menu, int selection)
    {
        // Finds the mouse collider with the given menu and selection index. Array.Find returns
        // null when none matches, and the .transform access then throws.
        return Array.Find(UnityEngine.Object.FindObjectsOfType<MouseableMenuCollider>(), m => m.menu == menu && m.selection == selection).transform;
    }

    // the menus by mouse
    [Fact]
    public void PointerSelectsAndClicksMenuEntriesRowArrowsAndBack_ButAStaleCursorSelectsNothing()
    {
        ToMainMenu();
        Controller mouse = ReInput.controllers.Mouse;
        PointAt(Entry(Menu.mainMenu, 1));
        Assert.Equal(1, Menu.mainMenu.littleMenu.currentSelection);
        // The tap clicks the entry under the pointer, Options.
        Scene.Tap(mouse, 3);
        Assert.True(Menu.optionsMenu.enabled);

        int music = SettingsWardrobe.Instance.MusicVolume.Value;
        // The music row is found by its label's string id; its LeftArrow child lowers the volume
        // by one step.
        SettingUI musicRow = Array.Find(UnityEngine.Object.FindObjectsOfType<SettingUI>(), r => r.GetComponentInChildren<LocalizedText>().StringTableId == "SETTING_MUSIC");
        PointAt(musicRow.transform.Find("LeftArrow"));
        Scene.Tap(mouse, 3);
        Assert.Equal(music - 1, SettingsWardrobe.Instance.MusicVolume.Value);

        // Leaving options is not immediate, so the main menu is awaited.
        PointAt(UnityEngine.Object.FindObjectOfType<BackButton>().transform);
        Scene.Tap(mouse, 3);
        Assert.True(Scene.FramesUntil(() => Menu.mainMenu.enabled, 60));
        Assert.False(Menu.optionsMenu.enabled);

        // On the quit screen the pointer rests on Back until it is stale (2 s); Back, taken by
        // the keyboard, brings the main menu's Credits under it, and Credits is not selected.
        PointAt(Entry(Menu.mainMenu, 3));
        Scene.Tap(mouse, 3);
        Assert.True(Menu.quitConfirmMenu.enabled);
        PointAt(Entry(Menu.quitConfirmMenu, 1));
        Assert.Equal(1, Menu.quitConfirmMenu.littleMenu.currentSelection);
        // Resting these frames on Back lets the pointer go stale before the keyboard takes Back.
        Scene.Frames(110);
        Scene.Press(Action.UIConfirm);
        Assert.True(Menu.mainMenu.enabled);
        Scene.Frames(2);
        // Two frames give the pointer a chance to select; selection 2 must not appear.
        Assert.NotEqual(2, Menu.mainMenu.littleMenu.currentSelection);
        // Moving the pointer makes it fresh again, and it selects entry 0 at once.
        PointAt(Entry(Menu.mainMenu, 0));
        Assert.Equal(0, Menu.mainMenu.littleMenu.currentSelection);

        // A click after the pointer rested 2.5 s on Options counts.
        PointAt(Entry(Menu.mainMenu, 1));
        Scene.Frames(125);
        Scene.Tap(mouse, 3);
        Assert.True(Menu.optionsMenu.enabled);
        Scene.NoExceptions();
    }
}
