/*
 * Builds the game's whole Rewired input setup in code. Fill writes the behaviours, actions, map
 * categories, layouts, default maps and player definitions into the Input Manager. The small
 * static helpers each turn a few arguments into one Rewired record with the remaining fields
 * filled in. A map is keyed by controller type, category id and layout id, and a player reaches it
 * only through a MapLoad carrying the same three keys, so a map a player should get needs a
 * matching entry in both the maps array and that player's defaultMaps.
 */
using Rewired;
using static RewiredConsts.Action;
using Category = RewiredConsts.Category;
using Layout = RewiredConsts.Layout;

/// The base scene's Rewired Input Manager: the game's input setup (players, actions, input behaviours,
/// map categories, layouts and the default maps), with the ids of the game's RewiredConsts. Keyboard
/// elements are keys, mouse elements 0 X, 1 Y, 2 wheel, 3-5 buttons, joystick elements the gamepad
/// template's (see stubs/Rewired/Controllers.cs).
public static class InputSetup
{
    /// <summary>
    /// Behaviour ids that Act stores as each action's behaviorId; an action gets DefaultBehavior
    /// unless a call passes UIBehavior.
    /// </summary>
    const int DefaultBehavior = 0;
    const int UIBehavior = 1;

    /// Fills the Input Manager's setup; it hands it to Rewired when it wakes.
    public static void Fill(InputManager input)
    {
        // Both behaviours wait 0.5 s before a held button repeats, then repeat 10 times a second.
        // The UI set differs from the gameplay set only by its id, so retuning one leaves the
        // other set's actions unchanged.
        input.behaviors = new[]
        {
            new InputBehavior { id = DefaultBehavior, buttonRepeatDelay = 0.5f, buttonRepeatRate = 10f },
            new InputBehavior { id = UIBehavior, buttonRepeatDelay = 0.5f, buttonRepeatRate = 10f },
        };

        // The third argument overrides the descriptive name; null keeps it equal to the action's
        // name, which is how the UI entries set a behaviour without renaming.
        input.actions = new[]
        {
            Act(Move_X, "Move_X", "Move X"), Act(Move_Y, "Move_Y", "Move Y"), Act(Beak, "Beak"), Act(Honk, "Honk"),
            Act(Crouch, "Crouch"), Act(Camera, "Camera"), Act(Run, "Run"), Act(FlapAxis, "FlapAxis"),
            Act(pause, "pause"), Act(goals, "goals"), Act(ZoomIn, "ZoomIn"), Act(MouseMove, "MouseMove"),
            Act(Dummy, "Dummy"), Act(Esc, "Esc"),
            // debug
            Act(turbo, "turbo", "tubo"), Act(slowmo, "slowmo"), Act(deactivate, "deactivate"), Act(Plus, "Plus"),
            Act(Minus, "Minus"), Act(DebugSwitch, "DebugSwitch"), Act(teleportUp, "teleportUp", "Action0"),
            Act(teleportDown, "teleportDown"), Act(rapture, "rapture"),
            // ui
            Act(DPadUp, "DPadUp", null, UIBehavior), Act(DPadDown, "DPadDown", null, UIBehavior),
            Act(DPadLeft, "DPadLeft", null, UIBehavior), Act(DPadRight, "DPadRight", null, UIBehavior),
            Act(UIStickY, "UIStickY", null, UIBehavior), Act(UIStickX, "UIStickX", null, UIBehavior),
            Act(UIConfirm, "UIConfirm", null, UIBehavior), Act(UIBack, "UIBack", null, UIBehavior),
            Act(UITertiary, "UITertiary", null, UIBehavior), Act(UIScroll, "UIScroll", "UI Mouse Scroll", UIBehavior),
        };

        // Category ids come from RewiredConsts. Map and Load must use these same ids, or a map
        // never reaches a player.
        input.mapCategories = new[]
        {
            Cat(Category.Default, "Default"), Cat(Category.debug, "debug"), Cat(Category.ui, "ui"),
            Cat(Category.uiYesNoDefault, "uiYesNoDefault"), Cat(Category.uiYesNoSwapped, "uiYesNoSwapped"),
            Cat(Category.donotrebind, "donotrebind"), Cat(Category.uiRStick, "uiRStick"),
            Cat(Category.moveStickL, "moveStickL"), Cat(Category.moveStickR, "moveStickR"),
        };

        // The keyboard has two layouts (Default and debug); the mouse and joystick have only
        // Default, which is the layout Map and Load use when none is given.
        input.layouts = new[]
        {
            new InputManager.Layout { controllerType = ControllerType.Keyboard, id = Layout.Keyboard.Default, name = "Default" },
            new InputManager.Layout { controllerType = ControllerType.Keyboard, id = Layout.Keyboard.debug, name = "debug" },
            new InputManager.Layout { controllerType = ControllerType.Mouse, id = Layout.Mouse.Default, name = "Default" },
            new InputManager.Layout { controllerType = ControllerType.Joystick, id = Layout.Joystick.Default, name = "Default" },
        };

        // Short local aliases that keep the map and load tables readable.
        const ControllerType keyboard = ControllerType.Keyboard, mouse = ControllerType.Mouse, pad = ControllerType.Joystick;
        // A negative pole makes a key push its axis action the other way: D gives Move_X +1 and A
        // gives -1. The keyboard debug category has two maps: the first is in the debug layout for
        // the system player, the last is in the Default layout and is loaded by the geese. The two
        // yes/no pad maps put UIConfirm and UIBack on swapped elements, 4 and 5.
        input.maps = new[]
        {
            Map(keyboard, Category.Default,
                Key(Move_X, KeyboardKeyCode.D), Key(Move_X, KeyboardKeyCode.A, Pole.Negative),
                Key(Move_Y, KeyboardKeyCode.W), Key(Move_Y, KeyboardKeyCode.S, Pole.Negative),
                Key(Beak, KeyboardKeyCode.Space), Key(Honk, KeyboardKeyCode.Q), Key(Crouch, KeyboardKeyCode.LeftControl),
                Key(FlapAxis, KeyboardKeyCode.E), Key(Run, KeyboardKeyCode.LeftShift),
                Key(ZoomIn, KeyboardKeyCode.Z), Key(Camera, KeyboardKeyCode.X)),
            Map(keyboard, Category.ui,
                Key(UIConfirm, KeyboardKeyCode.Return), Key(UIBack, KeyboardKeyCode.Backspace), Key(UITertiary, KeyboardKeyCode.R),
                Key(pause, KeyboardKeyCode.P), Key(goals, KeyboardKeyCode.Tab), Key(Esc, KeyboardKeyCode.Escape),
                Key(DPadUp, KeyboardKeyCode.UpArrow), Key(DPadDown, KeyboardKeyCode.DownArrow),
                Key(DPadLeft, KeyboardKeyCode.LeftArrow), Key(DPadRight, KeyboardKeyCode.RightArrow)),
            // the system player's debug keys
            Map(keyboard, Category.debug, Layout.Keyboard.debug,
                Key(turbo, KeyboardKeyCode.F1), Key(slowmo, KeyboardKeyCode.F2), Key(Plus, KeyboardKeyCode.F3),
                Key(Minus, KeyboardKeyCode.F4), Key(rapture, KeyboardKeyCode.F5)),
            Map(mouse, Category.Default, Bind(MouseMove, 3), Bind(Honk, 4)),
            Map(mouse, Category.ui, Bind(UIScroll, 2), Bind(MouseMove, 3)),
            Map(pad, Category.Default, Bind(Beak, 12), Bind(Honk, 4), Bind(Run, 5), Bind(Crouch, 7),
                Bind(FlapAxis, 11), Bind(ZoomIn, 10), Bind(Camera, 8)),
            Map(pad, Category.ui, Bind(pause, 15), Bind(goals, 14), Bind(UITertiary, 7),
                Bind(DPadUp, 19), Bind(DPadRight, 20), Bind(DPadDown, 21), Bind(DPadLeft, 22),
                Bind(UIStickX, 0), Bind(UIStickY, 1)),
            Map(pad, Category.uiYesNoDefault, Bind(UIConfirm, 4), Bind(UIBack, 5)),
            Map(pad, Category.uiYesNoSwapped, Bind(UIConfirm, 5), Bind(UIBack, 4)),
            Map(pad, Category.donotrebind, Bind(Dummy, 15), Bind(Dummy, 14)),
            Map(pad, Category.uiRStick, Bind(UIStickX, 2), Bind(UIStickY, 3)),
            Map(pad, Category.moveStickL, Bind(Move_X, 0), Bind(Move_Y, 1)),
            Map(pad, Category.moveStickR, Bind(Move_X, 2), Bind(Move_Y, 3)),
            // a goose's debug keys: the teleporter's
            Map(keyboard, Category.debug,
                Key(teleportUp, KeyboardKeyCode.F6), Key(teleportDown, KeyboardKeyCode.F7), Key(DebugSwitch, KeyboardKeyCode.F8)),
        };

        // Both geese's players load the same maps; the keyboard and mouse start with player 0.
        InputManager.MapLoad[] goose =
        {
            Load(keyboard, Category.Default), Load(keyboard, Category.ui), Load(keyboard, Category.debug),
            Load(mouse, Category.Default), Load(mouse, Category.ui),
            Load(pad, Category.Default), Load(pad, Category.ui), Load(pad, Category.uiYesNoDefault),
            Load(pad, Category.uiYesNoSwapped, false), Load(pad, Category.donotrebind), Load(pad, Category.uiRStick, false),
            Load(pad, Category.moveStickL), Load(pad, Category.moveStickR, false),
        };
        // The system player loads only the debug-layout keyboard map. Player0 and player 1 share
        // the goose loads, but only Player0 is assigned the keyboard and mouse, and the system
        // player also takes the keyboard. The swapped yes/no map, the right-stick UI map and the
        // right-stick move map start disabled.
        input.players = new[]
        {
            new InputManager.PlayerDefinition { id = RewiredConsts.Player.System, name = "System", assignKeyboard = true,
                defaultMaps = new[] { Load(keyboard, Category.debug, Layout.Keyboard.debug) } },
            new InputManager.PlayerDefinition { id = RewiredConsts.Player.Player0, name = "Player0", assignKeyboard = true, assignMouse = true, defaultMaps = goose },
            new InputManager.PlayerDefinition { id = 1, name = "Player1", defaultMaps = goose },
        };
    }

    static InputAction Act(int id, string name, string descriptiveName = null, int behavior = DefaultBehavior)
    {
        // The descriptive name falls back to name, so Act(Beak, "Beak") yields "Beak" for both
        // names.
        return new InputAction { id = id, name = name, descriptiveName = descriptiveName ?? name, behaviorId = behavior };
    }

    static InputManager.MapCategory Cat(int id, string name)
    {
        return new InputManager.MapCategory { id = id, name = name };
    }

    /// A map in the Default layout (0 for every controller type).
    static InputManager.MapDefinition Map(ControllerType type, int category, params InputManager.ElementBinding[] bindings)
    {
        // Forwards to the layout overload with 0, the Default layout id, which this assumes is the
        // same for every controller type.
        return Map(type, category, 0, bindings);
    }

    static InputManager.MapDefinition Map(ControllerType type, int category, int layout, params InputManager.ElementBinding[] bindings)
    {
        return new InputManager.MapDefinition { controllerType = type, categoryId = category, layoutId = layout, bindings = bindings };
    }

    static InputManager.ElementBinding Bind(int action, int element, Pole pole = Pole.Positive)
    {
        // Every binding covers the axis's full range; the pole only sets the sign of its
        // contribution, Positive unless a key passes Negative.
        return new InputManager.ElementBinding { actionId = action, elementIdentifierId = element, axisRange = AxisRange.Full, axisContribution = pole };
    }

    static InputManager.ElementBinding Key(int action, KeyboardKeyCode key, Pole pole = Pole.Positive)
    {
        // The key code's integer value is used directly as the keyboard element id.
        return Bind(action, (int)key, pole);
    }

    static InputManager.MapLoad Load(ControllerType type, int category, int layout = 0, bool enabled = true)
    {
        // A map load starts enabled unless the caller passes false.
        return new InputManager.MapLoad { controllerType = type, categoryId = category, layoutId = layout, enabled = enabled };
    }

    /// <summary>
    /// C# has no conversion from bool to int, so without this overload a call such as Load(pad,
    /// category, false) would not compile. This overload forwards it with layout 0.
    /// </summary>
    static InputManager.MapLoad Load(ControllerType type, int category, bool enabled)
    {
        return Load(type, category, 0, enabled);
    }
}
