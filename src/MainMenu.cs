/*
 * Top-level title menu with four entries: begin, options, credits and quit. Initialize runs on the
 * first enable, fills the LittleMenu with commands and their highlight objects, and selects the
 * first entry. Every navigation method disables this component first, which unsubscribes it from
 * UI input, and then hands control to the next screen through MainMenuBase. SetSwappableGroupTo
 * keeps exactly one of four child transforms active, so each sub-screen shows its own part of the
 * layout. Awake publishes the component through the static instance.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
	public Transform wholeMainMenu;
	
	public LittleMenu littleMenu;
	
	public LittleMenu mouseableLittleMenu {
		get { return littleMenu; }
	}
	
	[Header("Highlight Elements")]
	public GameObject beginHighlightElement;
	public GameObject optionsHighlightElement;
	public GameObject creditsHighlightElement;
	public GameObject quitHighlightElement;

	[Header("SwappableTransforms")]
	public Transform mainMenuSwappable;
	public Transform quitConfirmMenuSwappable;
	public Transform playerNumberMenuSwappable;
	public Transform readyMenuSwappable;

	bool initialized = false;
	
	/// <summary>
	/// Set in Awake; if several exist, the last one to wake is the one returned.
	/// </summary>
	static MainMenu instance_;
	
	public static MainMenu instance
	{
		get
		{
			return instance_;
		}
	}
	
	public enum SwappableMenu
	{
		MainMenu,
		QuitConfirmMenu,
		PlayerNumberMenu,
		ReadyMenu
	}
	void Awake()
	{
		instance_ = this;
	}

	public void Initialize()
	{
		// Command and highlight lists are filled in pairs, so index 0 is begin, 1 options, 2
		// credits and 3 quit. Initialize appends without clearing, so it relies on the initialized
		// guard in OnEnable.
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(ConfirmBegin));
		littleMenu.highlightElements.Add(beginHighlightElement);
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToOptionsMenu));
		littleMenu.highlightElements.Add(optionsHighlightElement);
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToCredits));
		littleMenu.highlightElements.Add(creditsHighlightElement);
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToQuit));
		littleMenu.highlightElements.Add(quitHighlightElement);
		
		littleMenu.SetCurrentSelection(0, true);

		initialized = true;
	}
	
	public void Activate()
	{
		// Registers this screen with MainMenuBase before enabling it; OnEnable then subscribes to
		// input.
		MainMenuBase.SetCurrentScreen(this);
		enabled = true;
	}
	
	public void ConfirmBegin()
	{
		GoToPlayerNumberMenu();
	}
	
	public void GoToPlayerNumberMenu()
	{
		enabled = false;
		MainMenuBase.instance.playerNumberMenu.Activate();
	}
	
	public void GoToOptionsMenu()
	{
		// The options menu is looked up lazily among MainMenuBase's children, inactive ones
		// included, and cached there.
		if(MainMenuBase.instance.optionsMenu == null)
			MainMenuBase.instance.optionsMenu = MainMenuBase.instance.GetComponentInChildren<SettingsMenu>(true);
		enabled = false;
		MainMenuBase.instance.optionsMenu.ActivateInMainMenu(true);
	}
	
	public void GoToCredits()
	{
		enabled = false;
		MainMenuBase.instance.TransitionToCredits();
	}
	
	public void GoToQuit()
	{
		enabled = false;
		MainMenuBase.instance.quitConfirmMenu.Activate();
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
	/// <summary>
	/// Back and escape do nothing on the top-level menu.
	/// </summary>
	public void Back()
	{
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
	}
	
	public void OnEnable()
	{
		if(!initialized)
			Initialize();

		// Calls the MainMenu that MainMenuBase holds, not necessarily this component.
		MainMenuBase.instance.mainMenu.SetSwappableGroupTo(SwappableMenu.MainMenu);
		UIInputManager.Subscribe(this);
	}

	public void OnDisable()
	{
		UIInputManager.Unsubscribe(this);
	}

	public void SetSwappableGroupTo(MainMenu.SwappableMenu menu)
	{
		// Each of the four blocks enables its transform only when it matches the requested group;
		// e.g. QuitConfirmMenu leaves only quitConfirmMenuSwappable active.
		if(menu == MainMenu.SwappableMenu.MainMenu)
		{
			mainMenuSwappable.gameObject.SetActive(true);
		}
		else
		{
			mainMenuSwappable.gameObject.SetActive(false);
		}
		
		if(menu == MainMenu.SwappableMenu.QuitConfirmMenu)
		{
			quitConfirmMenuSwappable.gameObject.SetActive(true);
		}
		else
		{
			quitConfirmMenuSwappable.gameObject.SetActive(false);
		}
		
		if(menu == MainMenu.SwappableMenu.PlayerNumberMenu)
		{
			playerNumberMenuSwappable.gameObject.SetActive(true);
		}
		else
		{
			playerNumberMenuSwappable.gameObject.SetActive(false);
		}
		
		if(menu == MainMenu.SwappableMenu.ReadyMenu)
		{
			readyMenuSwappable.gameObject.SetActive(true);
		}
		else
		{
			readyMenuSwappable.gameObject.SetActive(false);
		}
	}
}
