/*
 * Runs the pause menu's vertical list: Up and Down move the selection and Accept runs the selected
 * command. Each command either closes the menu or hands input to another screen by disabling this
 * component, whose OnDisable unsubscribes it from UI input; Activate enables it again, and
 * OnEnable subscribes it again.
 */
using UnityEngine;
using Rewired;
using FMODUnity;

public class PauseMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
    public LittleMenu pauseLittleMenu;
    public GameObject[] pauseElements;

    [Header("Disabling Settings Menu For Demo")]
    public GameObject[] hideInExhibtionMode;

    [Header("Wait Signs")]
    public Transform resetSign;
    public Transform quitSign;

    [SerializeField]
    [EventRef]
    string closeMenuSound;

    const string paramGoToPauseMenu = "GoToPauseMenu";
    public LittleMenu mouseableLittleMenu
    {
        get { return pauseLittleMenu; }
    }

    void Awake()
    {
        // Command order must match pauseElements, which become the highlight elements: close and
        // reset always come first, and settings and quit follow only outside exhibition mode.
        pauseLittleMenu.menuCommands.Add(ClosePauseMenu);
        pauseLittleMenu.menuCommands.Add(GoToResetWaitMenu);

        if (GameSettings.currentSettings.isInExhibitionMode)
        {
            // get rid of the "settings" and "quit" elements because they should not be available (yet)
            pauseElements = new GameObject[] { pauseElements[0], pauseElements[1] };

            // turn off any UI objects that reference a menu that should not be active
            foreach (GameObject g in hideInExhibtionMode)
            {
                g.SetActive(false);
            }
        }
        else
        {
            pauseLittleMenu.menuCommands.Add(GoToSettingsMenu);
            pauseLittleMenu.menuCommands.Add(GoToQuitWaitMenu);
        }

        pauseLittleMenu.highlightElements.AddRange(pauseElements);
        pauseLittleMenu.SetCurrentSelection(0, true);
    }

    void OnEnable()
    {
        UIInputManager.Subscribe(this);
    }

    public void Activate()
    {
        // If the component was disabled, this runs OnEnable and subscribes it to input again.
        enabled = true;
        InGameUI.instance.pauseMenuAnimator.SetTrigger(paramGoToPauseMenu);
    }

    public void ClosePauseMenu()
    {
        enabled = false; // turn off pause menu's input handling

        // Resetting to the first entry makes the menu reopen on the close command.
        pauseLittleMenu.SetCurrentSelection(0, true);

        AudioManager.TriggerOneShotEvent(closeMenuSound);

        InGameUI.SetPauseMenuOpen(false);
    }

    public void GoToSettingsMenu()
    {
        enabled = false; // turn off pause menu's input handling
        InGameUI.instance.settingsMenu.ActivateInPauseMenu(true);
    }

    public void GoToResetWaitMenu()
    {
        enabled = false; // turn off pause menu's input handling
        InGameUI.instance.resetWaitMenu.Activate();

        // Only one wait sign is shown at a time; the quit path below sets them the other way
        // round.
        resetSign.gameObject.SetActive(true);
        quitSign.gameObject.SetActive(false);
    }

    public void GoToQuitWaitMenu()
    {
        enabled = false; // turn off pause menu's input handling
        InGameUI.instance.quitWaitMenu.Activate();

        quitSign.gameObject.SetActive(true);
        resetSign.gameObject.SetActive(false);
    }

    #region button functions
    public void Left()
    {
    }

    public void Right()
    {
    }

    public void Up()
    {
        pauseLittleMenu.Previous();
    }

    public void Down()
    {
        pauseLittleMenu.Next();
    }

    public void Accept()
    {
        pauseLittleMenu.Select();
    }

    public void Back()
    {
        ClosePauseMenu();
    }

    public void Tertiary()
    {
    }

    public void Pause()
    {
        ClosePauseMenu();
    }

    public void Goals()
    {
        // Forwards to InGameUI.Goals, which does nothing until SetGooseActive has run and
        // otherwise opens the goals menu, closing this one.
        InGameUI.instance.Goals();
    }

    public void Esc()
    {
        ClosePauseMenu();
    }

    #endregion

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }
}
