/*
 * Runs the quit confirmation screen. Two LittleMenu commands, each paired with a highlight
 * element, either quit the application or return to the main menu. Back and Esc also return to the
 * main menu.
 */
using UnityEngine;

public class QuitConfirmMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
    public LittleMenu littleMenu;
    public LittleMenu mouseableLittleMenu 
    { 
        get { return littleMenu; } 
    }

    [Header("Highlight Elements")]
    public GameObject backElement;
    public GameObject quitElement;
    bool initialized = false;

    [HideInInspector]
    private const string paramGoToQuitMenu = "GoToQuitMenu";

    /// <summary>
    /// Commands and highlights are added in matching pairs, so index 0 is quit with quitElement and
    /// index 1 is return with backElement.
    /// </summary>
    public void Initialize()
    {
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(Quit));
        littleMenu.highlightElements.Add(quitElement);
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToMainMenu));
        littleMenu.highlightElements.Add(backElement);

        initialized = true;
    }

    

    public void Activate()
    {
        if (!initialized)
        {
            Initialize();
        }

        // Selection starts on index 1, the return option, so an immediate accept does not quit.
        littleMenu.SetCurrentSelection(1, true);

        MainMenuBase.instance.UIWorldAnimator.SetTrigger(paramGoToQuitMenu);

        enabled = true;
    }

    public void GoToMainMenu()
    {
        enabled = false;
        MainMenu.instance.Activate();
    }

    public void Quit()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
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
        GoToMainMenu();
    }
    public void Tertiary()
    {
        
    }
    public void Pause()
    {

    }
    public void Goals()
    {

    }
    public void Esc()
    {
        GoToMainMenu();
    }
    public void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }
        UIInputManager.Subscribe(this);
        MainMenuBase.instance.mainMenu.SetSwappableGroupTo(MainMenu.SwappableMenu.QuitConfirmMenu);
    }
    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }
}
