/*
 * Turns input bindings into glyph strings for on-screen text. The glyph family comes from the
 * controller hardware, and the glyph within it comes from each bound element. FillInTags resolves
 * each tag such as <runButton> to an action id, finds the first element map bound to that action
 * for each player's active controller, and hands that map to GetGlyphForMap. GetGlyphForMap picks
 * a ControllerGlyphType from the hardware GUID, converts a gamepad template element id and axis
 * range into a ButtonType, and asks the shared ControllerGlyphSet for the string. Keyboard and
 * mouse bindings go to that set by key code or element name instead. Every static helper that
 * reaches the glyph set goes through instance, so it depends on Awake having registered the
 * component with BaseManager first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired.Data;
using Rewired;

/*
 * This class serves as a helper for parsing text for glyphs
 */
public class ControllerText : MonoBehaviour
{
    /// <summary>
    /// Glyph family to draw for a controller. NotSet comes back from GetControllerGlyphType for a
    /// joystick without the gamepad template, while gamepads with unrecognized GUIDs fall back to
    /// Xbox360 rather than NotSet.
    /// </summary>
    public enum ControllerGlyphType
    {
        NotSet,
        Xbox360,
        XboxOne,
        PS4,
        Switch,
        SingleJoycon,
        KeyboardMouse
    }

    /// <summary>
    /// Generic gamepad element kinds that do not depend on hardware; the glyph set combines one of
    /// these with a ControllerGlyphType. GetButtonTypeForGenericGamepad produces the Pos/Neg stick
    /// entries from half-axis bindings, and GetButtonParent produces LeftStick/RightStick.
    /// </summary>
    public enum ButtonType
    {
        None,

		LeftStick,
		LeftStickX,
		LeftStickY,

		RightStick,
		RightStickX,
		RightStickY,

		FaceLeft,
		FaceRight,
		FaceUp,
		FaceDown,

		DpadLeft,
		DpadRight,
		DpadUp,
		DpadDown,

		TriggerLeft,
		TriggerRight,

		ShoulderLeft,
		ShoulderRight,
		Start,
		Select,

		LeftStickYPos,
		LeftStickYNeg,
		LeftStickXNeg,
		LeftStickXPos,

		RightStickYPos,
		RightStickYNeg,
		RightStickXNeg,
		RightStickXPos,

        LeftStickButton,
        RightStickButton,
    }

    /// <summary>
    /// Holds the glyph strings and tags. It must be assigned on the component because
    /// GetGlyphForMap, the keyboard and mouse lookups and GlyphFontOpenTag all read it through
    /// instance without checking it.
    /// </summary>
    public ControllerGlyphSet controllerGlyphSet = null;

    //debug variables
    [Header("debug")]
    public bool logVerbose;

    //Constants
    public const string UNMAPPED_ACTION = "UNMAPPED_ACTION";
    public const string MISSING_GLYPH = "MISSING_GLYPH";

    public const string MOUSE_BUTTON_LEFT = "Button 0";
    public const string MOUSE_BUTTON_RIGHT = "Button 1";
    public const string MOUSE_BUTTON_MIDDLE = "Button 2";

    //Lookups

    // Keys are gamepad template element ids
    public static Dictionary<int, ButtonType> buttonTypeTable = new Dictionary<int, ButtonType>()
    {
        { 0, ButtonType.LeftStickX },
        { 1, ButtonType.LeftStickY },
        { 2, ButtonType.RightStickX },
        { 3, ButtonType.RightStickY },
        { 4, ButtonType.FaceDown }, // A
        { 5, ButtonType.FaceRight }, // B
        { 7, ButtonType.FaceLeft }, // X
        { 8, ButtonType.FaceUp }, // Y
        { 10, ButtonType.ShoulderLeft },
        { 11, ButtonType.TriggerLeft },
        { 12, ButtonType.ShoulderRight },
        { 13, ButtonType.TriggerRight },
        { 14, ButtonType.Select },
        { 15, ButtonType.Start },
        { 17, ButtonType.LeftStickButton },
        { 18, ButtonType.RightStickButton },
        { 19, ButtonType.DpadUp },
        { 20, ButtonType.DpadRight },
        { 21, ButtonType.DpadDown },
        { 22, ButtonType.DpadLeft }
    };

    /// <summary>
    /// Maps each tag FillInTags searches for to the action whose binding replaces it;
    /// &lt;moveStickButton&gt; resolves through Move_X only, so it shows whatever is bound to the
    /// horizontal move axis.
    /// </summary>
    public static Dictionary<string, int> actionTagTable = new Dictionary<string, int>()
    {
        {"<runButton>", RewiredConsts.Action.Run },
        {"<useButton>", RewiredConsts.Action.Beak },
        {"<honkButton>", RewiredConsts.Action.Honk },
        {"<crouchButton>", RewiredConsts.Action.Crouch },
        {"<flapButton>", RewiredConsts.Action.FlapAxis },
        {"<zoomOutButton>", RewiredConsts.Action.Camera },
        {"<zoomInButton>", RewiredConsts.Action.ZoomIn },
        {"<goalsButton>", RewiredConsts.Action.goals },
        {"<pauseButton>", RewiredConsts.Action.pause },
        {"<mouseMoveButton>", RewiredConsts.Action.MouseMove },
        {"<confirmButton>", RewiredConsts.Action.UIConfirm },
        {"<backButton>", RewiredConsts.Action.UIBack },
        {"<tertiaryButton>", RewiredConsts.Action.UITertiary },
        {"<moveStickButton>", RewiredConsts.Action.Move_X },
    };

    /// <summary>
    /// Localization keys read by GetLocStringForAction. Move_X and Move_Y share ACTION_MOVE, so
    /// both movement axes show one label, and actions not listed here get an empty key.
    /// </summary>
    public static Dictionary<int, string> actionLocStringTable = new Dictionary<int, string>()
    {
        { RewiredConsts.Action.Move_X, "ACTION_MOVE" },
        { RewiredConsts.Action.Move_Y, "ACTION_MOVE" },
        { RewiredConsts.Action.Run, "ACTION_RUN" },
        { RewiredConsts.Action.Beak, "ACTION_GRAB" },
        { RewiredConsts.Action.Honk, "ACTION_HONK" },
        { RewiredConsts.Action.Crouch, "ACTION_BEND" },
        { RewiredConsts.Action.FlapAxis, "ACTION_FLAP" },
        { RewiredConsts.Action.Camera, "ACTION_ZOOMOUT" },
        { RewiredConsts.Action.ZoomIn, "ACTION_ZOOMIN" },
        { RewiredConsts.Action.goals, "ACTION_GOALS" },
        { RewiredConsts.Action.pause, "ACTION_PAUSE" },
        { RewiredConsts.Action.MouseMove, "REBIND_MOUSE_MOVE" },
        { RewiredConsts.Action.DPadUp, "ACTION_DPAD_UP" },
        { RewiredConsts.Action.DPadDown, "ACTION_DPAD_DOWN" },
        { RewiredConsts.Action.DPadLeft, "ACTION_DPAD_LEFT" },
        { RewiredConsts.Action.DPadRight, "ACTION_DPAD_RIGHT" },
        { RewiredConsts.Action.UIStickX, "UI_STICK_X" },
        { RewiredConsts.Action.UIStickY, "UI_STICK_Y" },
        { RewiredConsts.Action.UIConfirm, "UI_CONFIRM" },
        { RewiredConsts.Action.UIBack, "UI_BACK" },
        { RewiredConsts.Action.UITertiary, "UI_TERTIARY" },
        { RewiredConsts.Action.UIScroll, "UI_SCROLL" },
        { RewiredConsts.Action.Esc, "UI_ESCAPE" }
    };

    /// <summary>
    /// Readable names for map category ids, keyed by the same category constants that controller
    /// maps carry in categoryId.
    /// </summary>
    public static Dictionary<int, string> categoryStringTable = new Dictionary<int, string>(){
        {RewiredConsts.Category.Default, "Gameplay" },
        {RewiredConsts.Category.moveStickR, "GameplayRightStick" },
        {RewiredConsts.Category.moveStickL, "GameplayLeftStick" },
        {RewiredConsts.Category.ui, "UI" },
        {RewiredConsts.Category.uiRStick, "UIRightStick" },
        {RewiredConsts.Category.debug, "Debug" },
        {RewiredConsts.Category.donotrebind, "ProtectedButtons" },
        {RewiredConsts.Category.uiYesNoDefault, "UIConfirmCancel" },
        {RewiredConsts.Category.uiYesNoSwapped, "UIConfirmCancelSwapped" }
    };

    /// <summary>
    /// Does not search the scene; it only returns what Awake stored on BaseManager, so every static
    /// helper below that touches instance needs that registration to have happened.
    /// </summary>
    public static ControllerText instance
    {
        get
        {
            return BaseManager.instance.controllerText;
        }
    }

    /// <summary>
    /// BaseManager.instance must already exist here, and a second ControllerText running Awake
    /// would replace the first registration.
    /// </summary>
    private void Awake()
    {
        BaseManager.instance.controllerText = this;
    }

    private void Start()
	{
		Debug.Log("setting initial controller");
	}

	private void OnDestroy()
	{
	}

    /// <summary>
    /// Read through instance, so it needs both the Awake registration and an assigned
    /// controllerGlyphSet.
    /// </summary>
    public static string GlyphFontOpenTag
    {
        get
        {
            return instance.controllerGlyphSet.openingTag;
        }
    }

    /// <summary>
    /// Null, keyboard and mouse controllers all give KeyboardMouse. A joystick is classified by
    /// hardware GUID only when it supports the gamepad template, and any other controller gives
    /// NotSet with a warning.
    /// </summary>
    public static ControllerGlyphType GetControllerGlyphType(Controller controller)
    {
        if (controller == null)
        {
            Debug.LogWarning("Attempting to get glyphs for null controller, falling back on keyboard and mouse");
            return ControllerGlyphType.KeyboardMouse;
        }
        else if (controller.type == ControllerType.Keyboard || controller.type == ControllerType.Mouse)
        {
            return ControllerGlyphType.KeyboardMouse;
        }
        else if (controller.type == ControllerType.Joystick && controller.GetTemplate<IGamepadTemplate>() != null)
        {
            return GetJoystickType(((Joystick)controller).hardwareTypeGuid);
        }
        else
        {
            Debug.LogWarning("Could not determine controller glyph type - could be a custom controller or non gamepad joystick");
            return ControllerGlyphType.NotSet;
        }
    }

    /// <summary>
    /// Converts the hardware GUID to a controller Glyph type and returns the result
    /// </summary>
    /// <param name="joystickGUID"></param>
    /// <returns></returns>
    public static ControllerGlyphType GetJoystickType(Guid joystickGUID)
    {
        // Each listed GUID maps to one family; any GUID not listed reaches the final branch, so
        // unrecognized gamepads get Xbox360 glyphs.
        if (joystickGUID == ControllerManager.DS4_CONTROLLER_GUID)
        {
            return ControllerGlyphType.PS4;
        }
        else if (joystickGUID == ControllerManager.SWITCH_JOYCON_L_GUID || joystickGUID == ControllerManager.SWITCH_JOYCON_R_GUID)
        {
            return ControllerGlyphType.SingleJoycon;
        }
        else if (joystickGUID == ControllerManager.SWITCH_JOYCON_DUAL_GUID
            || joystickGUID == ControllerManager.SWITCH_JOYCON_CONSOLE_GUID
            || joystickGUID == ControllerManager.SWITCH_PRO_CONTROLLER_GUID)
        {
            return ControllerGlyphType.Switch;
        }
        else if (joystickGUID == ControllerManager.XBOX_ONE_CONTROLLER_GUID)
        {
            return ControllerGlyphType.XboxOne;
        }
        else
        {
            return ControllerGlyphType.Xbox360;
        }
    }

    /// <summary>
    /// True only for a joystick whose hardware GUID is the left or right single Joy-Con; the null
    /// and type checks come before the cast to Joystick.
    /// </summary>
    public static bool IsSingleJoyCon(Controller controller)
    {
        if (controller == null)
        {
            return false;
        }
        else if (controller.type != ControllerType.Joystick)
        {
            return false;
        }
        Guid hGuid = ((Joystick)controller).hardwareTypeGuid;
        if (hGuid == ControllerManager.SWITCH_JOYCON_L_GUID || hGuid == ControllerManager.SWITCH_JOYCON_R_GUID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switch version of override because a single handheld joycon is diferent than the way other gamepads work
    /// </summary>
    public static ControllerGlyphType GetSwitchJoystickType(Guid joystickGUID)
    {
        // Unlike GetJoystickType, every GUID other than the two single Joy-Con GUIDs maps to
        // Switch, including hardware that is not a Switch controller.
        if (joystickGUID == ControllerManager.SWITCH_JOYCON_L_GUID || joystickGUID == ControllerManager.SWITCH_JOYCON_R_GUID)
        {
            return ControllerGlyphType.SingleJoycon;
        }
        else
        {
            return ControllerGlyphType.Switch;
        }
    }

    public static string GetLayoutName(int layoutId)
    {
        // Only layout ids 0 and 1 have names; any other id reads as Unknown.
        switch (layoutId)
        {
            case 0:
                return "Default";

            case 1:
                return "Debug";

            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Returns the default glyph type for when the game initializes and we don't know which kind of joystick is connected
    /// </summary>
    /// <returns>Xbox360</returns>
    public static ControllerGlyphType GetDefaultControllerGlyphForCurrentPlatform()
    {
        return ControllerGlyphType.Xbox360;
    }

    /// <summary>
    /// Returns the localization key for the given action, or an empty string if there is none
    /// </summary>
    /// <param name="actionId"></param>
    /// <returns></returns>
    public static string GetLocStringForAction(int actionId)
    {
        // TryGetValue sets result to null when the id is missing, so the miss path returns an
        // explicit empty string rather than result.
        string result = "";
        if (actionLocStringTable.TryGetValue(actionId, out result))
        {
            return result;
        }

        return "";
    }

    /// <summary>
    /// Returns the glyph of the first element mapped to the given action
    /// </summary>
    /// <param name="actionId"></param>
    public static string GetFirstGlyphForAction(int actionId, Controller controller, Player player)
    {
        // The controller is checked here, but player is used right after without a check, so
        // callers must pass a valid player.
        if (controller == null)
        {
            Debug.LogWarning("No Controller plugged in - unable to get appropriate glyph to display for action with ID " + actionId);
            return "";
        }

        Player.ControllerHelper.MapHelper maps = player.controllers.maps;
        // A joystick is looked up on its own controller. If it has no binding for the action,
        // GetGlyphForMap receives null and returns an empty string.
        if (controller.type == ControllerType.Joystick)
        {
            return ControllerText.GetGlyphForMap(maps.GetFirstElementMapWithAction(controller, actionId, false));
        }
        else
        {
            // Any non-joystick controller is treated as keyboard and mouse together, searched by
            // type in the player's maps. A mouse binding wins over a keyboard binding, so an
            // action bound to both shows the mouse glyph.
            var map = maps.GetFirstElementMapWithAction(ControllerType.Mouse, actionId, false);
            if (map != null)
            {
                return ControllerText.GetGlyphForMap(map);
            }

            map = maps.GetFirstElementMapWithAction(ControllerType.Keyboard, actionId, false);
            if (map != null)
            {
                return ControllerText.GetGlyphForMap(map);
            }

            Debug.LogWarning("Could not find glyph for action with ID " + actionId + " on controller " + controller.hardwareName);
            return "";
        }
    }

    /// <summary>
    /// Collects a glyph for every binding of the action, not just the first. It returns null rather
    /// than an empty array when nothing is bound, or when joystick glyphs are asked for with no
    /// controller, so callers must check for null.
    /// </summary>
    public static string[] GetGlyphsForAction(int actionId, bool isJoystick, Controller controller, Player player)
    {
        Player.ControllerHelper.MapHelper maps = player.controllers.maps;

        List<ActionElementMap> elementMapsForAction = new List<ActionElementMap>();
        if (isJoystick)
        {
            if (controller == null)
            {
                Debug.LogWarning("No Controller plugged in - unable to get appropriate joystick glyph to display for action with ID " + actionId);
                return null;
            }
            maps.GetElementMapsWithAction(controller, actionId, false, elementMapsForAction);
        }
        else
        {
            // Keyboard/mouse mode ignores the controller argument. Each query's results land in
            // elementMaps and are appended, so mouse glyphs come before keyboard glyphs in the
            // result.
            List<ActionElementMap> elementMaps = new List<ActionElementMap>();
            //mouse controller maps
            maps.GetElementMapsWithAction(ControllerType.Mouse, actionId, false, elementMaps);
            elementMapsForAction.AddRange(elementMaps);

            //keyboard controller maps
            maps.GetElementMapsWithAction(ControllerType.Keyboard, actionId, false, elementMaps);
            elementMapsForAction.AddRange(elementMaps);
        }
        
        if (elementMapsForAction.Count <= 0)
        {
            Debug.LogWarning("Could not find any maps for action with ID " + actionId + " for "+ (isJoystick ? "joystick" : "keyboard/mouse"));
            return null;
        }

        // One entry per binding, in gathering order. GetGlyphForMap is called with its default
        // fallback, so an entry may be an uppercased element name instead of a glyph.
        string[] glyphArray = new string[elementMapsForAction.Count];
        for (int i = 0; i < elementMapsForAction.Count; i++)
        {
            glyphArray[i] = ControllerText.GetGlyphForMap(elementMapsForAction[i]);
        }

        if (glyphArray.Length > 0)
        {
            return glyphArray;
        }
        else
        {
            Debug.LogWarning("Could not find any glyphs for maps with action ID " + actionId + " for " + (isJoystick ? "joystick" : "keyboard/mouse"));
            return null;
        }
    }

    /// <summary>
    /// Decides the glyph family first and the glyph within it second. getParentGlyph collapses any
    /// stick axis, direction or press to the whole-stick glyph. useFallbackString chooses between
    /// the uppercased element name and an empty string when no glyph is found.
    /// </summary>
    public static string GetGlyphForMap(ActionElementMap map, bool getParentGlyph = false, bool useFallbackString = true) 
    {
        if (map == null)
        {
            Debug.LogWarning("Failed to load glyph for null ActionElementMap");
            return "";
        }

        ControllerGlyphType glyphType;
        // A joystick map with no live controller has no hardware to inspect, so its family comes
        // from the fallback joystick GUID. A null non-joystick controller goes to
        // GetControllerGlyphType, which turns null into KeyboardMouse.
        if (map.controllerMap.controller == null && map.controllerMap.controllerType == ControllerType.Joystick)
        {
            glyphType = GetJoystickType(ControllerManager.GetFallbackJoystickGUID());
        }
        else
        {
            glyphType = GetControllerGlyphType(map.controllerMap.controller);
        }

        #region Joystick
        if (map.controllerMap.controllerType == ControllerType.Joystick)
        {
            Controller mapController = map.controllerMap.controller;
            ButtonType glyphToReturn = ButtonType.None;
            // Without a controller there are no template targets to query, so the action is
            // matched against the gamepad template's map for the same category and layout instead.
            if (mapController == null)
            {
                //default behavior
                ControllerTemplateMap dfltMap = ReInput.mapping.GetControllerTemplateMapInstance(GamepadTemplate.typeGuid, map.controllerMap.categoryId, map.controllerMap.layoutId);
                JoystickMap stickMap = ReInput.mapping.GetJoystickMapInstance(map.controllerMap.hardwareGuid, map.controllerMap.categoryId, map.controllerMap.layoutId);

                IList<ControllerTemplateActionElementMap> actionElements = dfltMap.ElementMaps;
                // If several template elements carry the action, the last match wins; if none
                // does, glyphToReturn stays None and the glyph set is asked for None.
                for (int i = 0; i < actionElements.Count; i++)
                {
                    if (actionElements[i].actionId == map.actionId)
                    {
                        glyphToReturn = GetButtonTypeForGenericGamepad(actionElements[i].elementIdentifierId, map.axisRange, getParentGlyph);
                    }
                }
            }else
            {

                // Template targets translate this hardware element into generic gamepad element
                // ids, the keys of buttonTypeTable; without the gamepad template, targets stays
                // empty.
                IGamepadTemplate gamepadTemplate = map.controllerMap.controller.GetTemplate<IGamepadTemplate>();
                IList<ControllerTemplateElementTarget> targets = new List<ControllerTemplateElementTarget>();
                if (gamepadTemplate != null)
                {
                    gamepadTemplate.GetElementTargets(map, targets); // or use the other GetElementTarget method overload
                }
                
                // This is not super graceful, but it's the only way I could find to make keyboard/controller swapping support highly irregular haptic surfaces.
                string specialCaseGlyph = instance.controllerGlyphSet.CheckForSpecialCaseGlyph(glyphType, map.elementIdentifierName);
                // A special-case glyph keyed by the raw element name takes priority over the
                // template translation, and it is checked before the empty-targets fallback.
                if (!string.IsNullOrEmpty(specialCaseGlyph))
                {
                    return specialCaseGlyph;
                }

                // With no targets the element cannot become a ButtonType, so the only fallback is
                // the element's identifier name in upper case.
                if (targets.Count == 0)
                {
                    if (useFallbackString)
                    {
                        Debug.Log("No generic element targets found for ActionElementMap's controller: " + map.controllerMap.controller.hardwareName + " falling back on text string");
                        return map.elementIdentifierName.ToUpper();
                    }
                    else
                    {
                        return "";
                    }
                }

                // Only the first target is used. Example: element id 2 with a Negative range gives
                // RightStickXNeg, or RightStick when getParentGlyph is set.
                glyphToReturn = GetButtonTypeForGenericGamepad(targets[0].element.id, targets[0].axisRange, getParentGlyph);               
            }

            // Both joystick paths end here, passing the family, the ButtonType and the fallback
            // flag to the glyph set.
            return instance.controllerGlyphSet.GetGlyph(glyphType, glyphToReturn, useFallbackString);
        }
        #endregion Joystick
        #region RawInput
        else
        {
            string glyphToReturn = "";

            // Keyboard bindings are looked up by key code, and mouse bindings by the name of the
            // bound element on the live mouse controller. Any other controller type leaves the
            // glyph empty and goes to the fallback below.
            if (map.controllerMap.controllerType == ControllerType.Keyboard)
            {
                glyphToReturn = GetKeyboardGlyphForKeyCode(map.keyboardKeyCode);
            }else if (map.controllerMap.controllerType == ControllerType.Mouse)
            {
                glyphToReturn = GetMouseGlyphForElementName(map.controllerMap.controller.GetElementById(map.elementIdentifierId).name);
            }

            // Whitespace-only glyphs count as missing, just like empty ones.
            if (!string.IsNullOrWhiteSpace(glyphToReturn))
            {
                return glyphToReturn;
            }

            Debug.Log("Could not find glyph for: " + map.elementIdentifierName + " in keyboard/mouse mapping. Fallback used? "+useFallbackString);
            if (useFallbackString == true)
            {
                return map.elementIdentifierName.ToUpper();
            }
            else
            {
                return "";
            }
        }
        #endregion RawInput
    }

    /// <summary>
    /// Uses a lookup table to get the glyph representation for the given keyboard key combination
    /// </summary>
    /// <param name="keyCode"></param>
    /// <param name="useFallbackText"></param>
    /// <returns></returns>
    public static string GetKeyboardGlyphForKeyCode(KeyboardKeyCode keyCode, bool useFallbackText = false)
    {
        return instance.controllerGlyphSet.GetKeyboardGlyph(keyCode);
    }

    public static string GetMouseGlyphForElementName(string elementName, bool useFallbackText = false)
    {
        return instance.controllerGlyphSet.GetMouseGlyph(elementName);
    }

    /// <summary>
    /// Parent lookup overrides the range, a Full range keeps the whole-axis type, and a half range
    /// on a stick axis becomes a direction. Example: element 1 gives LeftStickYPos with Positive,
    /// LeftStickYNeg with Negative and LeftStickY with Full. Ids missing from buttonTypeTable, such
    /// as 6, give None, and non-stick buttons ignore the range.
    /// </summary>
    public static ButtonType GetButtonTypeForGenericGamepad(int elementId, AxisRange range, bool getParent)
    {
        ButtonType buttonFromTable;
        if (buttonTypeTable.TryGetValue(elementId, out buttonFromTable))
        {
            if (getParent)
            {
                return GetButtonParent(buttonFromTable);
            }

            if (range == AxisRange.Full)
            {
                return buttonFromTable;
            }

            if (buttonFromTable == ButtonType.LeftStickX)
            {
                return range == AxisRange.Negative ? ButtonType.LeftStickXNeg : ButtonType.LeftStickXPos;
            }
            else if (buttonFromTable == ButtonType.LeftStickY)
            {
                return range == AxisRange.Negative ? ButtonType.LeftStickYNeg : ButtonType.LeftStickYPos;
            }
            else if (buttonFromTable == ButtonType.RightStickX)
            {
                return range == AxisRange.Negative ? ButtonType.RightStickXNeg : ButtonType.RightStickXPos;
            }
            else if (buttonFromTable == ButtonType.RightStickY)
            {
                return range == AxisRange.Negative ? ButtonType.RightStickYNeg : ButtonType.RightStickYPos;
            }
            else
            {
                return buttonFromTable;
            }
        }

        return ButtonType.None;
    }

    /// <summary>
    /// Groups every left or right stick axis, direction and stick press under LeftStick or
    /// RightStick; all other buttons are their own parent.
    /// </summary>
    private static ButtonType GetButtonParent(ButtonType child)
    {
        switch (child)
        {
            case ButtonType.LeftStickX:
            case ButtonType.LeftStickY:
            case ButtonType.LeftStickXNeg:
            case ButtonType.LeftStickXPos:
            case ButtonType.LeftStickYNeg:
            case ButtonType.LeftStickYPos:
            case ButtonType.LeftStickButton:
                return ButtonType.LeftStick;
            case ButtonType.RightStickX:
            case ButtonType.RightStickY:
            case ButtonType.RightStickXNeg:
            case ButtonType.RightStickXPos:
            case ButtonType.RightStickYNeg:
            case ButtonType.RightStickYPos:
            case ButtonType.RightStickButton:
                return ButtonType.RightStick;
            default:
                return child;
        }
    }

    /// <summary>
    /// Considers only player 0 and that player's first keyboard; other players and extra keyboards
    /// are never searched.
    /// </summary>
    private static ActionElementMap GetKeyboardElementMap(int actionId)
    {
        Player mainPlayer = ReInput.players.GetPlayer(0);
        Controller keyboardController = mainPlayer.controllers.GetController(ControllerType.Keyboard, 0);

        return mainPlayer.controllers.maps.GetFirstElementMapWithAction(keyboardController, actionId, false);
    }

    /// <summary>
    /// Same lookup as GetKeyboardElementMap, but for player 0's first mouse.
    /// </summary>
    private static ActionElementMap GetMouseElementMap(int actionId)
    {
        Player mainPlayer = ReInput.players.GetPlayer(0);
        Controller mouseController = mainPlayer.controllers.GetController(ControllerType.Mouse, 0);

        return mainPlayer.controllers.maps.GetFirstElementMapWithAction(mouseController, actionId, false);
    }

    /// <summary>
    /// Scratch list shared by every call of GetActionElementIdsForAction; its contents are read
    /// right after each fill.
    /// </summary>
    private static List<ControllerTemplateElementTarget> _tempTemplateElementTargets = new List<ControllerTemplateElementTarget>();
    /// <summary>
    /// Returns the generic template element id bound to the action on player 0's first
    /// gamepad-template controller. It returns -1 when there is no such controller or no target.
    /// actionElementMap is assigned before the checks, so it is set even when -1 is returned.
    /// </summary>
    private static int GetActionElementIdsForAction(int actionId, out ActionElementMap actionElementMap)
    {
        var elementTargetId = -1;

        Player mainPlayer = ReInput.players.GetPlayer(0);

        Controller gamepad = mainPlayer.controllers.GetFirstControllerWithTemplate<IGamepadTemplate>();
        actionElementMap = mainPlayer.controllers.maps.GetFirstElementMapWithAction(gamepad, actionId, false);
        var action = ReInput.mapping.GetAction(actionId);

        if (gamepad == null || gamepad.templateCount == 0)
        {
            Debug.LogWarning("not a template");
            return elementTargetId;
        }

        // Only the first template is queried, and only the first target's element id is returned.
        if (gamepad.Templates[0].GetElementTargets(actionElementMap, _tempTemplateElementTargets) == 0)
        {
            Debug.LogWarning("no element targets??");
            return elementTargetId;
        }

        return _tempTemplateElementTargets[0].element.id;
    }

    /// <summary>
    /// Fills in the correct glpyh codes for the strings that reference special action glyphs
    /// e.g. It will replace <runButton> for Mashroom Man's ability to run with the controller glyph
    /// for whatever button he is currently set to run.
    /// </summary>
    /// <param name="words"></param>
    /// <returns></returns>
	public static string FillInTags(string words)
	{
		// Entries 0 and 1 are read up front even in single player, so ControllerSorter must hold
		// at least two player details.
		PlayerControlDetails details1 = ControllerSorter.playerControlDetails[0];
		PlayerControlDetails details2 = ControllerSorter.playerControlDetails[1];

		// Each tag found in the text is resolved once, and Replace swaps every occurrence of it.
		// Tags are visited in dictionary enumeration order, and text that is not a key of
		// actionTagTable stays literal.
		foreach (KeyValuePair<string, int> pair in actionTagTable)
		{
            if (words.Contains(pair.Key))
			{
				string firstGlyph = GetFirstGlyphForAction(pair.Value, details1.activeController, details1.player);

				// In multiplayer, the two glyphs are merged. If only one player has a glyph, that
				// one is used; different glyphs X and Y become X/Y, with player one first; equal
				// glyphs appear once. If both are empty, the last branch replaces the tag with an
				// empty string, removing it from the text.
				if (BaseMultiplayerManager.isMultiplayer)
				{
					string secondGlyph = GetFirstGlyphForAction(pair.Value, details2.activeController, details2.player);
					
					// A tag had an action that both players shared, and both input devices couldn't provide a glyph
					if (String.IsNullOrEmpty(firstGlyph) && !String.IsNullOrEmpty(secondGlyph))
					{
						words = words.Replace(pair.Key, secondGlyph);
					}
					else if (!String.IsNullOrEmpty(firstGlyph) && String.IsNullOrEmpty(secondGlyph))
					{
						words = words.Replace(pair.Key, firstGlyph);
					}
					else if (firstGlyph != secondGlyph)
					{
						words = words.Replace(pair.Key, firstGlyph + "/" + secondGlyph);
					}
					else
					{
						words = words.Replace(pair.Key, firstGlyph);
					}
				}
				else
				{
					// In single player an empty glyph likewise removes the tag from the text.
					words = words.Replace(pair.Key, firstGlyph);
				}
			}
		}

		return words;
	}
}
