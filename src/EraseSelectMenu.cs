/*
 * Lets the player choose which save slot to erase. Activate refreshes the three slot labels from
 * disk and starts on the fourth entry, which is back. Moving the selection updates an integer on
 * the save menu's eraser animator. Choosing a slot that has a file hands it to the erase
 * confirmation screen, and choosing an empty slot does nothing. Back and escape return to the save
 * menu. Input arrives through UIInputManager only while the component is enabled.
 */
using UnityEngine;

public class EraseSelectMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
	public LittleMenu littleMenu;
	
	public LittleMenu mouseableLittleMenu {
		get { return littleMenu; }
	}
	
	private bool initialized;
	private int lastValidEraseParamValue;

	private const string paramEraseSelection = "EraseSelection";

	[Header("labels")]
	public LocalizedText eraseText1;
	public LocalizedText eraseText2;
	public LocalizedText eraseText3;
	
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
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(PickSlot1));
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(PickSlot2));
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(PickSlot3));
		// Indices 0 to 2 pick slots 0 to 2, and index 3 returns to the save menu.
		littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToSaveMenu));

		littleMenu.onSelectionChange = Refresh;

		initialized = true;
	}
	
	public void Activate()
	{
		if(!initialized)
			Initialize();

		RefreshLabel(eraseText1, 0);
		RefreshLabel(eraseText2, 1);
		RefreshLabel(eraseText3, 2);
		
		littleMenu.SetCurrentSelection(3, true);
		enabled = true;
	}

	private void Refresh()
	{
		// A negative selection resends the last valid value; e.g. after selecting 2, a selection
		// of -1 still sends 2.
		if(littleMenu.currentSelection >= 0)
		{
			lastValidEraseParamValue = littleMenu.currentSelection;
		}

		MainMenuBase.instance.saveMenu.eraserAnimator.SetInteger(paramEraseSelection, lastValidEraseParamValue);
	}
	
	public void GoToSaveMenu()
	{
		enabled = false;
		MainMenuBase.instance.saveMenu.Activate(3);
	}
	
	public void GoToEraseConfirmMenu()
	{
		enabled = false;
	}
	
	public void PickSlot1()
	{
		PickSlot(0);
	}
	public void PickSlot2()
	{
		PickSlot(1);
	}
	public void PickSlot3()
	{
		PickSlot(2);
	}
	
	public void PickSlot(int slot)
	{
		// A press on an empty slot is ignored and the screen stays enabled.
		if(SaveManager.DoesFileExist(slot))
		{
			enabled = false;
			MainMenuBase.instance.eraseConfirmMenu.Activate(slot);
		}
	}

	const string SAVE_ERASESELECT = "SAVE_ERASESELECT";

	public void RefreshLabel(LocalizedText text, int slot)
	{
		string localizedText;
		if(SaveManager.DoesFileExist(slot))
		{
			// A used slot shows the localized erase prompt with the slot's time description on the
			// next line; an empty slot shows the localized empty-slot text.
			localizedText = LocalizationManager.GetLocalizedValue(SAVE_ERASESELECT) + "\n " + SaveMenu.GetTimeDescription(slot);
		}
		else
		{
			localizedText = LocalizationManager.GetLocalizedValue(SaveMenu.empty);
		}
		
		// The composed string goes through GetTransferedText together with the label's current
		// text before being applied.
		localizedText = LocalizationManager.GetTransferedText(localizedText, text.text);
		
		text.ChangeText(localizedText, false, true, null, null, null);
	}

	/// <summary>
	/// Slots are laid out for left and right navigation; up and down do nothing here.
	/// </summary>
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
		GoToSaveMenu();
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
		Back();
	}
	
	public void OnEnable()
	{
		if(!initialized)
			Initialize();

		UIInputManager.Subscribe(this);
	}

	public void OnDisable()
	{
		UIInputManager.Unsubscribe(this);
	}
}
