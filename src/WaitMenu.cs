/*
 * Pause-menu confirmation that either quits to the main menu or restarts the run, chosen by
 * waitType. Awake builds a two-entry LittleMenu, with the action at index 0 and return-to-pause at
 * index 1. OnEnable then selects index 1 and subscribes to UI input, which works because Unity
 * runs Awake before the first OnEnable. Quitting and restarting both close the pause menu, disable
 * the in-game UI, start the ending music and request a circle-wipe transition whose callback does
 * the unload or restart.
 */
using FMODUnity;
using UnityEngine;

public class WaitMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
	public enum WaitType
	{
		Quit, Reset
	}
	
	private const string paramGoToWaitMenu = "GoToWaitMenu";
	
	public WaitMenu.WaitType waitType;

	[SerializeField]
	[EventRef]
	private string exitMenuSound;

	public LittleMenu littleMenu;
	
	public LittleMenu mouseableLittleMenu {
		get { return littleMenu; }
	}
	
	public GameObject[] elements;
	
	
	void Awake()
	{
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(PerformAction));
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToPauseMenu));
		
		littleMenu.highlightElements.AddRange(elements);
		
		// Refreshes the highlights once the elements are registered.
		littleMenu.OnSelectionChange();
	}
	
	void OnEnable()
	{
		littleMenu.SetCurrentSelection(1, true);
		
		UIInputManager.Subscribe(this);
	}
	
	public void Activate()
	{
		enabled = true;
		
		// Triggers the pause menu animator to show this screen.
		InGameUI.instance.pauseMenuAnimator.SetTrigger(WaitMenu.paramGoToWaitMenu);
	}
	
	public void GoToPauseMenu()
	{
		AudioManager.TriggerOneShotEvent(exitMenuSound);
		
		enabled = false;
		InGameUI.instance.pauseMenu.Activate();
	}
	
	public void PerformAction()
	{
		if(waitType == WaitType.Quit)
		{
			Quit();
		}
		else
		{
			Restart();
		}
	}
	
	public void Quit()
	{
		InGameUI.SetPauseMenuOpen(false);
		InGameUI.instance.enabled = false;

		MusicMachine.instance.musicDecider.PlayEndingRun();
		
		TransitionController.RequestTransition(true, QuitGame, TransitionController.TransitionType.CircleWipe, false);
	}
	
	public void QuitGame()
	{
		// The main menu opens only after unloading finishes; then a fade-to-white transition is
		// requested with false as its first argument, where Quit passed true.
		Loading.UnloadGame(AfterUnloading);
	}
	
	public void AfterUnloading()
	{
		MainMenuBase.OpenMainMenu();
		TransitionController.RequestTransition(false, null, TransitionController.TransitionType.FadeToWhite, false);
	}
	
	/// <summary>
	/// Restart and ResetGame are static, so they need no instance. Restart passes true as the last
	/// transition argument, where Quit passes false.
	/// </summary>
	public static void Restart()
	{
		InGameUI.SetPauseMenuOpen(false);
		InGameUI.instance.enabled = false;
		
		MusicMachine.instance.musicDecider.PlayEndingRun();
		
		TransitionController.RequestTransition(true, ResetGame, TransitionController.TransitionType.CircleWipe, true);
	}
	
	public static void ResetGame()
	{
		Loading.Restart();
	}

	public void Left()
	{
		littleMenu.Previous();
	}
	public void Right()
	{
		littleMenu.Next();
	}
	public void Up()
	{
	}
	public void Down()
	{
	}
	public void Accept()
	{
		littleMenu.Select();
	}
	public void Back()
	{
		GoToPauseMenu();
	}
	public void Tertiary()
	{
	}
	/// <summary>
	/// Pause closes the whole pause menu directly instead of returning to the pause screen.
	/// </summary>
	public void Pause()
	{
		enabled = false;
		InGameUI.SetPauseMenuOpen(false);
	}
	public void Goals()
	{
	}
	public void Esc()
	{
		GoToPauseMenu();
	}
	
	public void OnDisable()
	{
		UIInputManager.Unsubscribe(this);
	}
}
