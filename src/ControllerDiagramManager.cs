/*
 * Shows the one controls diagram that matches the best controller and sets the screen title. Each
 * Refresh first hides all diagrams, then picks by the controller's glyph type and, for Switch
 * hardware, by the joystick's hardware GUID. While enabled it listens to
 * ControllerSorter.onRefreshDiagrams, so a controller change redraws the screen. Unsubscribing in
 * OnDisable keeps a disabled manager from handling the event.
 */
using UnityEngine;
using Rewired;

using Rewired.Examples;

public class ControllerDiagramManager : MonoBehaviour
{
    [Header("text")]
    public LocalizedText titleText;
    public string singlePlayerTitle;
    public string[] titlesByActivePlayer;

    [Header("diagrams")]
    [SerializeField] private KeyboardMouseDiagram keyboardDiagram = default;
    [SerializeField] private ControllerDiagram switchScreenDiagram = default;
    [SerializeField] private ControllerDiagram switchJoyconsDiagram = default;
    [SerializeField] private ControllerDiagram switchSingleJoyconLDiagram = default;
    [SerializeField] private ControllerDiagram switchSingleJoyconRDiagram = default;
    [SerializeField] private ControllerDiagram switchProDiagram = default;
    [SerializeField] private ControllerDiagram ds4Diagram = default;
    [SerializeField] private ControllerDiagram xboxDiagram = default;

    public void OnEnable()
    {
        ControllerSorter.onRefreshDiagrams += OnRefreshDiagram;
        Refresh();
    }

    public void OnDisable()
    {
        ControllerSorter.onRefreshDiagrams -= OnRefreshDiagram;
    }

    public void Refresh()
    {
        DisableAllDiagrams();

        var best = ControllerSorter.bestControllerForDiagram;
        ControllerText.ControllerGlyphType glyphType = best.glyphType;

        if (BaseMultiplayerManager.isMultiplayer)
        {
            // titlesByActivePlayer is indexed by the best controller's playerId, so it needs an
            // entry for each player id that can occur.
            titleText.ChangeText(titlesByActivePlayer[best.playerId]);
        }
        else
        {
            titleText.ChangeText(singlePlayerTitle);
        }

        switch (glyphType)
        {
            // An unset glyph type falls back to the keyboard and mouse list.
            case ControllerText.ControllerGlyphType.NotSet:
            case ControllerText.ControllerGlyphType.KeyboardMouse:
                SetKeyboardKeyListActive();
                return;

            case ControllerText.ControllerGlyphType.SingleJoycon:
                // This cast and the one below expect the active controller to be a Joystick for
                // these glyph types. A single Joy-Con matching neither GUID leaves every diagram
                // hidden.
                var joystick = (Joystick)best.activeController;
                if (joystick.hardwareTypeGuid == ControllerManager.SWITCH_JOYCON_L_GUID)
                {
                    SetDiagramActive(switchSingleJoyconLDiagram);
                }
                else if (joystick.hardwareTypeGuid == ControllerManager.SWITCH_JOYCON_R_GUID)
                {
                    SetDiagramActive(switchSingleJoyconRDiagram);
                }
                return;

            // The Pro Controller and the console GUID get their own diagrams, and any other Switch
            // hardware shows the paired Joy-Con diagram.
            case ControllerText.ControllerGlyphType.Switch:
                var theJoystick = (Joystick)best.activeController;
                if (theJoystick.hardwareTypeGuid == ControllerManager.SWITCH_PRO_CONTROLLER_GUID)
                {
                    SetDiagramActive(switchProDiagram);
                }
                else if (theJoystick.hardwareTypeGuid == ControllerManager.SWITCH_JOYCON_CONSOLE_GUID)
                {
                    SetDiagramActive(switchScreenDiagram);
                }
                else
                {
                    SetDiagramActive(switchJoyconsDiagram);
                }
                return;

            case ControllerText.ControllerGlyphType.PS4:
                SetDiagramActive(ds4Diagram);
                return;

            // Every glyph type without its own case, including Xbox, uses the Xbox diagram.
            default:
                SetDiagramActive(xboxDiagram);
                return;
        }
    }

    void SetKeyboardKeyListActive()
    {
        keyboardDiagram.gameObject.SetActive(true);
    }

    void SetDiagramActive(ControllerDiagram diagram)
    {
        // Refreshing first also initializes a diagram whose Awake has not run yet. Activating it
        // then fires its OnEnable, which refreshes it once more.
        diagram.Refresh();
        diagram.gameObject.SetActive(true);
    }

    void DisableAllDiagrams()
    {
        // All eight diagram fields must be assigned, since each is dereferenced here on every
        // refresh.
        keyboardDiagram.gameObject.SetActive(false);
        switchScreenDiagram.gameObject.SetActive(false);
        switchJoyconsDiagram.gameObject.SetActive(false);
        ds4Diagram.gameObject.SetActive(false);
        xboxDiagram.gameObject.SetActive(false);
        switchProDiagram.gameObject.SetActive(false);
        switchSingleJoyconLDiagram.gameObject.SetActive(false);
        switchSingleJoyconRDiagram.gameObject.SetActive(false);
    }

    public void OnRefreshDiagram()
    {
        Refresh();
    }
}
