/*
 * Two-option confirmation for deleting one save slot. Activate records the slot and highlights the
 * back option. Erase deletes that slot's file and BackOut skips deletion; both disable this screen
 * and reopen the save menu. Enabling and disabling the component shows or hides the prompt text
 * and subscribes or unsubscribes it from UI input.
 */
using UnityEngine;

public class EraseConfirmMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
	public LittleMenu littleMenu;
	
	public LittleMenu mouseableLittleMenu {
		get { return littleMenu; }
	}
	
	[Header("Highlight Elements")]
	public GameObject confirmElement;
	public GameObject backElement;
	
	public Transform menuText;
	
	private bool initialized;

	private int currentSlot;
	
	public void Initialize()
	{
		if (littleMenu == null)
		{
			littleMenu = new LittleMenu();
		}
		else
		{
			littleMenu.menuCommands.Clear();
			littleMenu.onSelectionChange = null;
		}
		// Command order fixes the indices: 0 erases and 1 backs out.
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(Erase));
		littleMenu.highlightElements.Add(confirmElement);
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(BackOut));
		littleMenu.highlightElements.Add(backElement);

		initialized = true;
	}

	public void Activate(int currentSlot)
	{
		if(!initialized)
			Initialize();
		
		this.currentSlot = currentSlot;
		// Index 1 is the back option, so an early confirm press does not erase.
		littleMenu.SetCurrentSelection(1, true);
		enabled = true;
	}

	public void BackOut()
	{
		enabled = false;
		MainMenuBase.instance.saveMenu.Activate(3);
	}
	
	public void Erase()
	{
		SaveManager.DeleteSaveFile(currentSlot);
		
		enabled = false;
		// Reopens the save menu on the slot just erased, while BackOut passes 3.
		MainMenuBase.instance.saveMenu.Activate(currentSlot);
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
		BackOut();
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

		menuText.gameObject.SetActive(true);
		UIInputManager.Subscribe(this);
	}

	public void OnDisable()
	{
		menuText.gameObject.SetActive(false);
		UIInputManager.Unsubscribe(this);
	}
}
