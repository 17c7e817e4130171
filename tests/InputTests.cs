/*
 * Drives the game's gamepad rebind screen from the main menu and checks what each change does to
 * the player's input maps, both right away and after the next start. Most tests begin with
 * ToHonkRow, which boots to the menu, connects a pad, opens the rebind screen and moves down to
 * the honk row. The tests then press menu actions through Scene or set raw pad elements with Tap.
 * Results are read back through Rewired: Drives reads an action's axis with the gameplay maps on,
 * and Bound lists the bound element ids.
 */
using System;
using System.IO;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

public class InputTests
{
    const int Down = RewiredConsts.Action.DPadDown, Up = RewiredConsts.Action.DPadUp, Right = RewiredConsts.Action.DPadRight;
    const int Accept = RewiredConsts.Action.UIConfirm, Back = RewiredConsts.Action.UIBack, Clear = RewiredConsts.Action.UITertiary;
    static readonly Guid PadGuid = ControllerManager.XBOX_ONE_CONTROLLER_GUID;
    const int PadA = 4, PadY = 8, PadStart = 15, PadLeftStickClick = 17, LeftStickX = 0, RightStickX = 2;

    /// <summary>
    /// The player is looked up on every use rather than cached, because Scene resets ReInput for
    /// each new process and an older Player object would go stale.
    /// </summary>
    static Player Player0 { get { return ReInput.players.GetPlayer(0); } }

    /// Boots to the main menu with a pad connected, opens the settings screen, then its "adjust
    /// controller" row (the gamepad rebind screen), and goes down to the honk row
    /// (rows: player, move stick, run, grab, honk ...).
    static RebindMenu ToHonkRow(out Joystick pad)
    {
        MenuRig.ToMainMenu();
        pad = ReInput.controllers.ConnectJoystick("Xbox One Controller", PadGuid);
        MenuRig.OpenSettings(20);
        Scene.Press(Accept);
        RebindMenu menu = MainMenuBase.instance.GetComponentsInChildren<RebindMenu>(true).Single(m => m.rebindType == Rebinder.RebindType.Joystick);
        Assert.True(menu.isActiveAndEnabled);
        // The honk row has index 4 (player 0, move stick 1, run 2, grab 3, honk 4), so four Down
        // presses reach it from the top.
        MenuRig.Press(Down, 4);
        return menu;
    }

    /// Presses a gamepad element for one frame, then releases it.
    static void Tap(Controller pad, int element, float value = 1f)
    {
        pad.SetElement(element, value);
        BaseScene.Frame();
        pad.SetElement(element, 0f);
        BaseScene.Frame();
    }

    /// Whether holding the element drives the action, with the gameplay maps on, as in the world.
    static float Drives(Controller pad, int element, int action)
    {
        // Gameplay mode is switched on first because the menu leaves only the UI maps active, and
        // those would not drive Honk or Move_X.
        ControllerManager.SetModeGameplay();
        pad.SetElement(element, 1f);
        BaseScene.Frame();
        float value = Player0.GetAxis(action);
        // The element is released and one more frame runs, so the next call starts with the pad at
        // rest.
        pad.SetElement(element, 0f);
        BaseScene.Frame();
        return value;
    }

    /// The gamepad elements bound to the action in the player's maps.
    static int[] Bound(Controller pad, int action)
    {
        System.Collections.Generic.List<int> elements = new System.Collections.Generic.List<int>();
        // An unbound action yields an empty array, and ids come out in the order Rewired returns
        // the maps.
        foreach (ActionElementMap map in Player0.controllers.maps.ElementMapsWithAction(pad, action, false)) elements.Add(map.elementIdentifierId);
        return elements.ToArray();
    }

    [Fact]
    public void BothRebindScreensEndWithABackRowThatReturnsToTheOptions()
    {
        MenuRig.ToMainMenu();
        ReInput.controllers.ConnectJoystick("Xbox One Controller", PadGuid);
        MenuRig.OpenSettings(20);
        SettingsMenu settings = MainMenuBase.instance.optionsMenu;
        foreach (Rebinder.RebindType type in new[] { Rebinder.RebindType.Joystick, Rebinder.RebindType.KeyboardMouse })
        {
            Scene.Press(Accept);
            // The first Accept opens the gamepad screen. After returning, one Down moves to the
            // next settings row, so the second pass opens the keyboard and mouse screen.
            RebindMenu menu = MainMenuBase.instance.GetComponentsInChildren<RebindMenu>().Single(m => m.rebindType == type);
            Assert.Equal("Back", menu.GetComponentsInChildren<ButtonUI>().Last().transform.Find("Label").GetComponent<TMP_Text>().text);
            // Sixteen Down presses land on the last row, which the previous assert identified as
            // Back.
            MenuRig.Press(Down, 16);
            Scene.Press(Accept);
            Assert.True(settings.enabled);
            Scene.Press(Down);
        }
        Scene.NoExceptions();
    }

    [Fact]
    public void ReboundControlAndSwappedStickDriveTheActions_AndLoadBackOnNextStart()
    {
        Joystick pad;
        ToHonkRow(out pad);
        string dir = Application.persistentDataPath;
        Scene.Press(Accept);
        // Accept on the honk row starts listening, and clicking the left stick becomes the new
        // honk binding.
        Tap(pad, PadLeftStickClick);
        // The rows unlock a moment after the rebind.
        Scene.Frames(5);
        // Three rows up from honk (4 - 3 = 1) is the move stick row, and Right there swaps
        // movement to the right stick.
        MenuRig.Press(Up, 3);
        Scene.Press(Right);
        // The first Back leaves the rebind screen for the settings, and the second leaves the
        // settings for the main menu.
        MenuRig.Press(Back, 2);
        Assert.Equal((IMenuScreen)MainMenuBase.instance.mainMenu, MainMenuBase.instance.currentScreen);
        HonkIsOnTheStickClickAndMovingOnTheRightStick(pad);

        // Restarting on the save folder captured before the rebind makes the second check read
        // what the first session stored. The pad is then connected again because a new start
        // begins with none.
        MenuRig.ToMainMenu(dir);
        HonkIsOnTheStickClickAndMovingOnTheRightStick(ReInput.controllers.ConnectJoystick("Xbox One Controller", PadGuid));
        Scene.NoExceptions();
    }

    static void HonkIsOnTheStickClickAndMovingOnTheRightStick(Joystick pad)
    {
        Assert.Equal(1f, Drives(pad, PadLeftStickClick, RewiredConsts.Action.Honk));
        Assert.Equal(1f, Drives(pad, RightStickX, RewiredConsts.Action.Move_X));
        // The left stick no longer moves the goose once movement is on the right stick.
        Assert.Equal(0f, Drives(pad, LeftStickX, RewiredConsts.Action.Move_X));
    }

    [Fact]
    public void ClearedBindingBlocksLeavingUntilBindingsAreReset()
    {
        Joystick pad;
        RebindMenu menu = ToHonkRow(out pad);
        Scene.Press(Clear);
        Assert.Empty(Bound(pad, RewiredConsts.Action.Honk));

        // Back is refused while honk has no binding, and the prompt names the missing binding
        // instead.
        Scene.Press(Back);
        Assert.True(menu.isActiveAndEnabled);
        LocalizedText prompt = menu.transform.Find("Prompt").GetComponent<LocalizedText>();
        Assert.True(prompt.gameObject.activeSelf);
        Assert.Equal("REBIND_MISSING_BINDING", prompt.StringTableId);

        // Five rows below honk is the row that resets the bindings, which puts honk back on the A
        // button.
        MenuRig.Press(Down, 5);
        Scene.Press(Accept);
        Assert.Equal(new[] { PadA }, Bound(pad, RewiredConsts.Action.Honk));
        Scene.Press(Back);
        Assert.False(menu.isActiveAndEnabled);
        Scene.NoExceptions();
    }

    [Fact]
    public void PadUnpluggedWhileTheRebindWaitsCancelsItAndKeepsTheOldBinding()
    {
        Joystick pad;
        RebindMenu menu = ToHonkRow(out pad);
        // The map is taken while the pad is still connected, so its honk entries can be read after
        // the unplug.
        ControllerMap map = Player0.controllers.maps.GetMap(pad, "Default", "Default");
        Scene.Press(Accept);
        Assert.True(menu.rebinder.IsBinding);
        ReInput.controllers.DisconnectJoystick(pad);
        Assert.False(menu.rebinder.IsBinding);
        Assert.Contains("Rebind Cancelled", Debug.lines);
        Assert.Equal(new[] { PadA }, map.GetElementMapsWithAction(RewiredConsts.Action.Honk).Select(m => m.elementIdentifierId));
        // Further frames run so that any late error from the cancelled rebind would show in the
        // log.
        Scene.Frames(10);
        Scene.NoExceptions();
    }

    [Fact]
    public void RebindRefusesProtectedElements()
    {
        Joystick pad;
        RebindMenu menu = ToHonkRow(out pad);
        Scene.Press(Accept);
        Tap(pad, PadStart);
        Tap(pad, LeftStickX);
        // Start and the left stick's X axis are both ignored, so the rebind keeps waiting.
        Assert.True(menu.rebinder.IsBinding);
        Tap(pad, PadY);
        Assert.False(menu.rebinder.IsBinding);
        // Y is added next to A rather than replacing it.
        Assert.Equal(new[] { PadA, PadY }, Bound(pad, RewiredConsts.Action.Honk));
        Scene.NoExceptions();
    }

    [Fact]
    public void AModeChosenBeforeTheControllerManagerStartsIsAppliedWhenItInitialises()
    {
        Scene.Fresh();
        Scene.Add<InputManager>("Rewired Input Manager", InputSetup.Fill);
        Scene.Add<BaseManager>("BaseManager");
        Scene.Add<SaveManager>("SaveManager");
        // UI mode is requested before the ControllerManager object exists. The test then checks
        // that initialising applies it.
        ControllerManager.SetModeUI();
        Scene.Add<ControllerManager>("ControllerManager");
        Assert.True(Scene.FramesUntil(() => ControllerManager.IsInitialized, 5));
        ControllerMap[] gameplay = Player0.controllers.Controllers.SelectMany(c => Player0.controllers.maps.GetMaps(c)).Where(m => m.categoryId == RewiredConsts.Category.Default).ToArray();
        // This guard keeps the All check below from passing on an empty list.
        Assert.NotEmpty(gameplay);
        Assert.All(gameplay, m => Assert.False(m.enabled));
    }
}
