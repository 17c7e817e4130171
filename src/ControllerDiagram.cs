/*
 * Shows the button layout for the current best controller, either as a prebuilt default diagram or
 * as a dynamic one built by labelling each button slot from the player's action maps. Initialize
 * collects every ControllerDiagramAction child, hides them and both diagrams, and runs once from
 * whichever of Awake, OnEnable or Refresh comes first. Refresh reads
 * ControllerSorter.bestControllerForDiagram. When the controller does not use the default mapping,
 * it calls RefreshDynamicDiagram, which resolves each action element map to a slot through the
 * gamepad template and GetActionDiagram. Only the slots that receive a label are then shown.
 */
using System.Collections.Generic;
using UnityEngine;

using Rewired;
using Rewired.Examples;

public class ControllerDiagram : MonoBehaviour
{
    /// <summary>
    /// Localization key passed to SetLabel in place of an action name when a second map lands on a
    /// button that already has a label.
    /// </summary>
    private const string MULTIPLE_MAPPING_STRING = "CONTROLS_MULTIPLE";
    [SerializeField] private GameObject defaultDiagram;
    [SerializeField] private GameObject dynamicDiagram;

    public ControllerDiagramAction faceLeft;
    public ControllerDiagramAction faceRight;
    public ControllerDiagramAction faceUp;
    public ControllerDiagramAction faceDown;
    public ControllerDiagramAction triggerLeft;
    public ControllerDiagramAction triggerRight;
    public ControllerDiagramAction start;
    public ControllerDiagramAction select;
    public ControllerDiagramAction dpadLeft;
    public ControllerDiagramAction dpadRight;
    public ControllerDiagramAction dpadUp;
    public ControllerDiagramAction dpadDown;
    public ControllerDiagramAction shoulderLeft;
    public ControllerDiagramAction shoulderRight;
    public ControllerDiagramAction stickLeft;
    public ControllerDiagramAction stickRight;
    public ControllerDiagramAction stickClickLeft;
    public ControllerDiagramAction stickClickRight;
    public ControllerDiagramAction touchPad;

    /// <summary>
    /// Filled from children including inactive ones, so DisableDynamicActionDiagrams hides every
    /// slot in the hierarchy, not only the ones wired to the public fields.
    /// </summary>
    ControllerDiagramAction[] allActions;

    /// <summary>
    /// Lets Refresh be called from outside before Awake has run, such as when the manager refreshes
    /// a diagram that is still inactive, without reading an unset allActions.
    /// </summary>
    bool initialized;
    private void Awake()
    {
        if (!initialized)
            Initialize();
    }
    void OnEnable()
    {
        if (!initialized)
            Initialize();
        // The diagram is rebuilt every time it becomes visible, so bindings changed while it was
        // hidden show up.
        Refresh();
    }
    void Initialize()
    {
        allActions = GetComponentsInChildren<ControllerDiagramAction>(true);
        DisableDynamicActionDiagrams();
        // dynamicDiagram is used without a null check, while defaultDiagram is optional and is
        // checked before every use.
        dynamicDiagram.SetActive(false);
        if (defaultDiagram != null)
            defaultDiagram.SetActive(false);
        initialized = true;
    }

    public void Refresh()
    {
        if (!initialized)
            Initialize();

        var best = ControllerSorter.bestControllerForDiagram;
        var p = best.player;
        var helper = p.controllers.maps;

        var controller = best.activeController;
        // With no active controller the dynamic diagram is shown with every slot hidden.
        if (controller == null)
        {
            if (defaultDiagram != null)
                defaultDiagram.SetActive(false);
            DisableDynamicActionDiagrams();
            dynamicDiagram.SetActive(true);
            return;
        }

        // The switch has only a default branch, so every controller type takes the same path.
        switch (controller.type)
        {
            default:
                // The prebuilt diagram is used only when one is assigned and
                // ControllerManager.UsesDefaultMapping reports true for this controller and
                // player. Otherwise the dynamic diagram is rebuilt from the current maps so
                // remapped bindings are shown.
                if (defaultDiagram != null && ControllerManager.UsesDefaultMapping(controller, p))
                {
                    dynamicDiagram.SetActive(false);
                    if (defaultDiagram != null)
                        defaultDiagram.SetActive(true);
                }
                else
                {
                    if (defaultDiagram != null)
                        defaultDiagram.SetActive(false);
                    RefreshDynamicDiagram(controller, helper);
                    dynamicDiagram.SetActive(true);
                }
                break;
        }
    }

    void DisableDynamicActionDiagrams()
    {
        for (int i = 0; i < allActions.Length; i++)
        {
            allActions[i].gameObject.SetActive(false);
        }
    }

    void RefreshDynamicDiagram(Rewired.Controller controller, Rewired.Player.ControllerHelper.MapHelper helper)
    {
        // Clears every slot first so buttons that lost their binding since the last refresh don't
        // keep stale labels.
        this.DisableDynamicActionDiagrams();

        var template = controller.GetTemplate<IGamepadTemplate>();
        // Without a gamepad template the method returns with all slots hidden; Refresh still
        // activates the now empty dynamic diagram.
        if (template == null)
        {
            Debug.Log("Attempting to show controller diagram but the specified controller has no gamepad mapping");
            return;
        }

        var mapCategoryId = RewiredConsts.Category.Default;
        // retrieve the first instance of the Default category Layout 
        var layout = helper.GetFirstMapInCategory(controller, mapCategoryId);
        // One list is reused for every map; GetElementTargets fills it for the map being handled.
        IList<ControllerTemplateElementTarget> resultOut = new List<ControllerTemplateElementTarget>();
        List<ActionElementMap> generalMaps = new List<ActionElementMap>();
        // Default category maps are listed first, so a button's first label comes from gameplay
        // actions before the system goals and pause actions appended below.
        generalMaps.AddRange(layout.AllMaps);

        var systemCategoryId = RewiredConsts.Category.ui;
        var systemMap = helper.GetFirstMapInCategory(controller, systemCategoryId);

        // Only the goals and pause actions are taken from the ui category map, not all of its
        // bindings.
        var goalsMaps = systemMap.GetElementMapsWithAction(RewiredConsts.Action.goals);
        var pauseMaps = systemMap.GetElementMapsWithAction(RewiredConsts.Action.pause);

        generalMaps.AddRange(goalsMaps);
        generalMaps.AddRange(pauseMaps);

        // The value counts extra bindings on a slot. Example: if two actions both resolve to
        // faceDown, the first gives its name and glyph and stores 0. The second sets 1 and
        // relabels with MULTIPLE_MAPPING_STRING and its own glyph. A third finds 1 and changes
        // nothing.
        Dictionary<ControllerDiagramAction, int> buttonFound = new Dictionary<ControllerDiagramAction, int>();
        for (int i = 0; i < generalMaps.Count; i++)
        {
            var map = generalMaps[i];
            ControllerDiagramAction action = null;
            template.GetElementTargets(map, resultOut);
            // When the template gives no targets, the element identifier name is the fallback; two
            // spellings map to touchPad, and the second is compared ignoring case.
            if (resultOut == null || resultOut.Count <= 0)
            {
                // A touchpad on one controller type is a button on another.
                // It might not have a matching template for it
                if (map.elementIdentifierName == "Touchpad Button")
                {
                    action = touchPad;
                }
                else if (string.Equals(map.elementIdentifierName, "Touch Pad Button", System.StringComparison.OrdinalIgnoreCase))
                {
                    action = touchPad;
                }
                else
                {
                    Debug.Log("Missing generic button targets on current controller");
                }
            }
            else
            {
                // Only the first template target is used; its element id and axis range choose the
                // button type.
                var buttonType = ControllerText.GetButtonTypeForGenericGamepad(resultOut[0].element.id, resultOut[0].axisRange, false);
                if (buttonType == ControllerText.ButtonType.None)
                {
                    // A None type still goes on to GetActionDiagram, which returns null for it, so
                    // the map is logged below and skipped.
                    Debug.LogWarning("Button type of none found");
                }
                action = GetActionDiagram(buttonType);
            }

            if (action == null)
            {
                Debug.Log("Could not find button diagram for " + map.actionDescriptiveName + ": " + map.elementIdentifierName);
            }
            else
            {
                string label = "";
                string actionName = "";
                if (buttonFound.ContainsKey(action))
                {
                    if (buttonFound[action] == 0)
                    {
                        // the action already has one on this button that has a valid glyph
                        buttonFound[action] = buttonFound[action] + 1;

                        // The repeat label is built with GetGlyphForMap's flag set to true, unlike
                        // the first label below.
                        label = ControllerText.GetGlyphForMap(map, true);
                        actionName = ControllerDiagram.MULTIPLE_MAPPING_STRING;
                        action.SetLabel(actionName, label);
                    }
                }
                else
                {
                    label = ControllerText.GetGlyphForMap(map, false);
                    actionName = ControllerText.GetLocStringForAction(map.actionId);
                    buttonFound.Add(action, 0);

                    // A slot is switched on only when it gets its first label, so unbound buttons
                    // stay hidden.
                    action.gameObject.SetActive(true);
                    action.SetLabel(actionName, label);
                }
            }
        }
    }

    /// <summary>
    /// Maps a button type to its public slot field. All six axis and direction types of a stick
    /// share that stick's slot, and types without a case return null. touchPad is never returned
    /// here and is reached only through the name fallback above.
    /// </summary>
    ControllerDiagramAction GetActionDiagram(ControllerText.ButtonType buttonType)
    {
        switch (buttonType)
        {
            case ControllerText.ButtonType.FaceLeft:
                return faceLeft;

            case ControllerText.ButtonType.FaceRight:
                return faceRight;

            case ControllerText.ButtonType.FaceUp:
                return faceUp;

            case ControllerText.ButtonType.FaceDown:
                return faceDown;

            case ControllerText.ButtonType.ShoulderRight:
                return shoulderRight;

            case ControllerText.ButtonType.TriggerRight:
                return triggerRight;

            case ControllerText.ButtonType.RightStickX:
            case ControllerText.ButtonType.RightStickY:
            case ControllerText.ButtonType.RightStickYPos:
            case ControllerText.ButtonType.RightStickYNeg:
            case ControllerText.ButtonType.RightStickXNeg:
            case ControllerText.ButtonType.RightStickXPos:
                return stickRight;

            case ControllerText.ButtonType.LeftStickX:
            case ControllerText.ButtonType.LeftStickY:
            case ControllerText.ButtonType.LeftStickYPos:
            case ControllerText.ButtonType.LeftStickYNeg:
            case ControllerText.ButtonType.LeftStickXNeg:
            case ControllerText.ButtonType.LeftStickXPos:
                return stickLeft;

            case ControllerText.ButtonType.ShoulderLeft:
                return shoulderLeft;

            case ControllerText.ButtonType.TriggerLeft:
                return triggerLeft;

            case ControllerText.ButtonType.DpadDown:
                return dpadDown;

            case ControllerText.ButtonType.DpadUp:
                return dpadUp;

            case ControllerText.ButtonType.DpadLeft:
                return dpadLeft;

            case ControllerText.ButtonType.DpadRight:
                return dpadRight;

            case ControllerText.ButtonType.LeftStickButton:
                return stickClickLeft;

            case ControllerText.ButtonType.RightStickButton:
                return stickClickRight;

            case ControllerText.ButtonType.Start:
                return start;

            case ControllerText.ButtonType.Select:
                return select;

            default:
                return null;
        }
    }
}
