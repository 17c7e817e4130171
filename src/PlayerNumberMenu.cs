/*
 * Runs the screen where one or two players are chosen. A LittleMenu holds the three commands, and
 * UIInputManager feeds input while the component is enabled. Choosing one player sets the
 * preferred count to 1 and opens the save menu. Choosing two opens the ready menu, which sets the
 * count to 2 once everyone is ready.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNumberMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
    public LittleMenu littleMenu;
    public LittleMenu mouseableLittleMenu 
    { 
        get { return littleMenu; } 
    }

    bool initialized = false;

    [HideInInspector]
    private const string paramGoToCoopConfirmMenu = "GoToCoopConfirmMenu";

    /// <summary>
    /// Command order fixes the selection indexes: 0 is one player, 1 is two players and 2 is back.
    /// The initialized flag keeps Activate and OnEnable from adding them twice.
    /// </summary>
    public void Initialize()
    {
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(ConfirmOnePlayer));
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(ConfirmTwoPlayer));
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(Back));
        initialized = true;
    }

    public void GoToSaveMenuSinglePlayer()
    {
        BaseMultiplayerManager.instance.preferredPlayerCount = 1;
        GoToSaveMenu();
    }

    public void GoToSaveMenuTwoPlayer()
    {
        BaseMultiplayerManager.instance.preferredPlayerCount = 2;
        GoToSaveMenu();
    }
    /// <summary>
    /// Disabling first unsubscribes this screen from input before the save menu takes over.
    /// </summary>
    public void GoToSaveMenu()
    {
        enabled = false;
        MainMenuBase.instance.saveMenu.Activate();
    }
    public void Activate()
    {
        if (!initialized)
        {
            Initialize();
        }

        // Reporting the main menu keeps the world animator on its GoToMainMenu state while this
        // screen is shown.
        MainMenuBase.SetCurrentScreen(MainMenuBase.instance.mainMenu);
       
        littleMenu.SetCurrentSelection(0, true);
        enabled = true;
    }

    public void ConfirmOnePlayer()
    {
        GoToSaveMenuSinglePlayer();
    }

    /// <summary>
    /// No player count is set here; ReadyMenu.ContinueToSaveMenu calls GoToSaveMenuTwoPlayer once
    /// every user is ready.
    /// </summary>
    public void ConfirmTwoPlayer()
    {
        enabled = false;
        MainMenuBase.instance.readyMenu.Activate();
    }

    public void Left()
    {
        
    }

    public void Right()
    {
        
    }

    public void Up()
    {
        littleMenu.Previous();
    }

    public void Down()
    {
        littleMenu.Next();
    }

    public void Accept()
    {
        littleMenu.Select();
    }

    public void Back()
    {
        enabled = false;
        AudioManager.TriggerOneShotEvent(MainMenuBase.instance.readyMenu.readyMenuSounds.backSound);
        MainMenu.instance.Activate();
    }
    public void Tertiary()
    {
        MainMenuBase.instance.mainMenu.Tertiary();
    }
    public void Pause()
    {

    }
    public void Goals()
    {

    }
    public void Esc()
    {
        Back();
    }

    public void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }
        UIInputManager.Subscribe(this);
        MainMenuBase.instance.mainMenu.SetSwappableGroupTo(MainMenu.SwappableMenu.PlayerNumberMenu);
    }

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }
}
