/*
 * Runs the save-slot screen. Three book slots and an eraser share one LittleMenu, left and right
 * move the selection, and each selection change updates the highlight animators. Accepting a slot
 * starts a fade whose callback stores the selected index as the save slot, closes the main menu
 * and loads the world; accepting the eraser opens the erase selection menu. Slot labels combine a
 * localized slot name with either an empty marker or the save's time, built from a month table
 * that is refilled on every activation.
 */
using UnityEngine;

using System.Globalization;
using UnityEngine.UI;

public class SaveMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
    public LittleMenu littleMenu;

    public Animator book1Animator;
    public Animator book2Animator;
    public Animator book3Animator;
    public Animator eraserAnimator;

    public static string paramHighlit = "highlit";

    public LittleMenu mouseableLittleMenu
    {
        get { return littleMenu; }
    }

    public LocalizedText saveText1;
    public LocalizedText saveText2;
    public LocalizedText saveText3;

    public static string saveKey1 = "SAVE_SAVE1";
    public static string saveKey2 = "SAVE_SAVE2";
    public static string saveKey3 = "SAVE_SAVE3";
    public static string empty = "SAVE_EMPTY";

    public static string paramEraseIsActive = "EraseIsActive";

    public bool fromEraseMenu;
    [SerializeField]
    [FMODUnity.EventRef]
    private string backSound;
    string[] months;
    
    /// <summary>
    /// Running this again clears the existing commands and the selection handler before adding
    /// them, so neither is duplicated. Command order fixes the indexes: 0 to 2 are slots and 3 is
    /// the eraser, which Refresh and LoadGame rely on.
    /// </summary>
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
        
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(LoadSlot1));
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(LoadSlot2));
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(LoadSlot3));
        littleMenu.menuCommands.Add(new LittleMenu.MenuCommand(GoToEraseSelectMenu));
        littleMenu.onSelectionChange += Refresh;

        // The array has thirteen entries so DateTime.Month, which runs 1 to 12, can index it
        // directly; GetTimeDescription never reads index 0.
        months = new string[13];
        months[0] = "AAA";

        FillMonthsArray();

        Refresh();

        initialized = true;

        HijriCalendar h = new HijriCalendar();

        UmAlQuraCalendar u = new UmAlQuraCalendar();
    }

    public void FillMonthsArray()
    {
        // Fills indexes 1 to 12 from the keys SAVE_MONTH1 to SAVE_MONTH12.
        for (int i = 1; i < months.Length; ++i)
        {
            months[i] = LocalizationManager.GetLocalizedValue("SAVE_MONTH" + i);
        }
    }
    /// <summary>
    /// Reports this screen on every enabled frame; SetCurrentScreen ignores repeats, so the
    /// save-menu trigger fires once per change.
    /// </summary>
    public void Update()
    {
        MainMenuBase.SetCurrentScreen(this);
    }

    /// <summary>
    /// Exactly one of the four animators is highlighted for selections 0 to 3.
    /// </summary>
    public void Refresh()
    {
        book1Animator.SetBool(paramHighlit, littleMenu.currentSelection == 0);
        book2Animator.SetBool(paramHighlit, littleMenu.currentSelection == 1);
        book3Animator.SetBool(paramHighlit, littleMenu.currentSelection == 2);
        eraserAnimator.SetBool(paramHighlit, littleMenu.currentSelection == 3);
    }

    public LocalizedText xboxOneSaveText;

    bool initialized = false;

    public void LoadSlot1()
    {
        StartTransition();
    }

    public void LoadSlot2()
    {
        StartTransition();
    }
    public void LoadSlot3()
    {
        StartTransition();
    }

    /// <summary>
    /// Reads the months table of the scene's save menu, so that menu must have initialized first.
    /// The result is the short time pattern, a line break, a two-digit day, the localized month and
    /// a two-digit year after a quote mark.
    /// </summary>
    public static string GetTimeDescription(int slot)
    {
        System.DateTime time = SaveManager.GetDateTime(slot);

        string monthKey = MainMenuBase.instance.saveMenu.months[time.Month];

        return time.ToString("t") + "\n" + time.ToString("dd") + " " + monthKey  + " ‘" + time.ToString("yy");
    }

    /// <summary>
    /// slot is zero-based: 1 picks saveKey2, 2 picks saveKey3, and 0 or any other value keeps
    /// saveKey1. A missing file shows the localized empty marker instead of a time.
    /// </summary>
    public void RefreshSaveDescription(LocalizedText localizedText, int slot)
    {
        string currentSaveKey = saveKey1;

        if (slot == 1)
        {
            currentSaveKey = saveKey2;
        }
        else if (slot == 2)
        {
            currentSaveKey = saveKey3;
        }

        string saveDescription;

        if (!SaveManager.DoesFileExist(slot))
        {
            saveDescription = LocalizationManager.GetLocalizedValue(empty);
        }
        else
        {
            saveDescription = GetTimeDescription(slot);
        }


        string altText = LocalizationManager.GetLocalizedValue(currentSaveKey) + " \n " + saveDescription;

        altText = LocalizationManager.GetTransferedText(altText, localizedText.text);

        localizedText.ChangeText(altText);
    }

    private void RefreshDescriptions()
    {
        // Month names are refilled first, so a language change made since the last visit shows up
        // in the descriptions.
        FillMonthsArray();
        RefreshSaveDescription(saveText1, 0);
        RefreshSaveDescription(saveText2, 1);
        RefreshSaveDescription(saveText3, 2);
    }
    
    /// <summary>
    /// Disabling stops input while the fade runs; LoadGame is the callback once the transition
    /// completes.
    /// </summary>
    public void StartTransition()
    {
        TransitionController.RequestTransition(true, LoadGame, TransitionController.TransitionType.FadeToWhite, true);
        //we'll come back to this menu when the scene loads
        enabled = false;
    }

    /// <summary>
    /// LoadSlot1 to LoadSlot3 all lead here, so the stored slot comes from the current selection (0
    /// to 2), not from which command ran.
    /// </summary>
    public void LoadGame()
    {
        //store save location
        SaveManager.SetSlot(littleMenu.currentSelection);

        //get lost!
        enabled = false;
        MainMenuBase.CloseMainMenu();

        //bring in the goods
        Loading.LoadWorld();
    }

    public void GoToEraseSelectMenu()
    {
        enabled = false;
        MainMenuBase.instance.eraseSelectMenu.Activate();
        MainMenuBase.instance.saveMenu.eraserAnimator.SetBool(paramEraseIsActive, true);
    }

    /// <summary>
    /// currentSelection defaults to 0 and callers can pass another index. The GoToMainMenu trigger
    /// is reset only when the menu is not arriving from the erase menu.
    /// </summary>
    public void Activate(int currentSelection = 0)
    {
        if (!fromEraseMenu)
        {
            MainMenuBase.instance.UIWorldAnimator.ResetTrigger("GoToMainMenu");
            MainMenuBase.instance.saveMenu.fromEraseMenu = false;
        }
        

        if (!initialized)
        {
            Initialize();
        }

        MainMenuBase.instance.saveMenu.eraserAnimator.SetBool(paramEraseIsActive, false);

        littleMenu.SetCurrentSelection(currentSelection, true);
        Refresh();
        RefreshDescriptions();
        enabled = true;
        xboxOneSaveText.gameObject.SetActive(XboxOneSaveTextChanger.ShouldShowUserPrompt());
    }

    /// <summary>
    /// GoToMainMenu and GoToPreviousMenu differ only in their target screen; both disable this
    /// screen and the two erase screens.
    /// </summary>
    public void GoToMainMenu()
    {
        AudioManager.TriggerOneShotEvent(backSound);
        MainMenu.instance.Activate();
        enabled = false;
        MainMenuBase.instance.eraseSelectMenu.enabled = false;
        MainMenuBase.instance.eraseConfirmMenu.enabled = false;
    }

    public void GoToPreviousMenu()
    {
        AudioManager.TriggerOneShotEvent(backSound);
        MainMenuBase.instance.playerNumberMenu.Activate();
        enabled = false;
        MainMenuBase.instance.eraseSelectMenu.enabled = false;
        MainMenuBase.instance.eraseConfirmMenu.enabled = false;
    }

    /// <summary>
    /// Slots are navigated with left and right; up and down do nothing.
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
        GoToPreviousMenu();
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
        GoToPreviousMenu();
    }

    public void OnEnable()
    {
        UIInputManager.Subscribe(this);
    }

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }

}
