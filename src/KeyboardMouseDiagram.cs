/*
 * Fills the keyboard-and-mouse controls diagram by refreshing each keyboard action row and then
 * labelling only the mouse buttons that are bound. Refresh runs from Awake, on every enable and
 * from outside callers, and does nothing until Awake has collected the child diagram actions.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class KeyboardMouseDiagram : MonoBehaviour
{
    [SerializeField]
    private ControllerDiagramAction leftMouseButton;

    [SerializeField]
    private ControllerDiagramAction rightMouseButton;

    [SerializeField]
    private ControllerDiagramAction middleMouseButton;

    [SerializeField]
    private KeyboardMouseDiagramAction[] keyboardMouseDiagramActions;

    private ControllerDiagramAction[] allActions;

    private bool init = false;

    private void Awake()
    {
        // Only children that are active at Awake are collected, since includeInactive is left
        // false.
        allActions = GetComponentsInChildren<ControllerDiagramAction>();
        init = true;

        Refresh();
    }



    private void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!init)
        {
            return;
        }

        UpdateActionMappingList();
        UpdateMouseDiagram();
    }

    private void UpdateMouseDiagram()
    {
        for (int i = 0; i < allActions.Length; i++)
        {
            allActions[i].gameObject.SetActive(false);
        }

        // Bindings always come from Rewired player 0 and mouse controller 0: the whole default
        // map, plus only the goals and pause entries of the ui map.
        ControllerMap basicControllerMap = ReInput.players.GetPlayer(0).controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, "default");
        Controller mouseController = ReInput.controllers.GetController(ControllerType.Mouse, 0);

        List<ActionElementMap> allBinds = new List<ActionElementMap>();

        allBinds.AddRange(basicControllerMap.AllMaps);

        ControllerMap uiMap = ReInput.players.GetPlayer(0).controllers.maps.GetFirstMapInCategory(ControllerType.Mouse, 0, "ui");
        allBinds.AddRange(uiMap.GetElementMapsWithAction(RewiredConsts.Action.goals));
        allBinds.AddRange(uiMap.GetElementMapsWithAction(RewiredConsts.Action.pause));

        // Each bind is tested against the three buttons by element name, ignoring case; when
        // several actions share a button, the last one checked sets its label.
        for (int i = 0; i < allBinds.Count; i++)
        {
            CheckMouseButton(mouseController, allBinds[i], leftMouseButton, "Button 0");
            CheckMouseButton(mouseController, allBinds[i], rightMouseButton, "Button 1");
            CheckMouseButton(mouseController, allBinds[i], middleMouseButton, "Button 2");
        }
    }

    private void UpdateActionMappingList()
    {
            for (int i = 0; i < keyboardMouseDiagramActions.Length; i++)
        {
            keyboardMouseDiagramActions[i].Refresh();
        }

    }


    private bool CheckMouseButton(Controller controller, ActionElementMap map, ControllerDiagramAction diagram, string comparisonString)
    {
        Controller.Element boundElement = controller.GetElementById(map.elementIdentifierId);

        if (string.Compare(boundElement.name, comparisonString, true) == 0)
        {
            diagram.SetLabel(ControllerText.GetLocStringForAction(map.actionId), ControllerText.GetMouseGlyphForElementName(boundElement.name, true));
            diagram.gameObject.SetActive(true);
            return true;
        }

        return false;
    }


}
