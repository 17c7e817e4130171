/*
 * Runs the ready-up screen for two-player play. Each ReadyMenuUser pairs a Rewired player, by
 * index, with a localized status label and tracks whether that player has claimed a controller.
 * ReadyMenu polls input itself in Update instead of using the IMenuScreen callbacks, most of which
 * are empty. A not-ready player becomes ready with any non-mouse button on its own controllers,
 * and a later player may instead claim a spare controller still assigned to player 0. Once every
 * user stays ready for durationBeforeProgression seconds, the screen moves on to the save menu as
 * a two-player game.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ReadyMenuUser
{
    ReadyMenu readyMenu;
    ReadyMenuUserState _state;
    /// <summary>
    /// The controller that made this user ready; RefreshText uses its type to pick the label, and
    /// ControllerMatchesPrimary compares against it.
    /// </summary>
    public Controller primaryController;

    /// <summary>
    /// Keyboard and mouse count as one device, so any keyboard/mouse pairing matches; for example,
    /// a keyboard primary matches a mouse candidate. A null primary never matches, and otherwise
    /// only the same controller object matches.
    /// </summary>
    public bool ControllerMatchesPrimary(Controller controller)
    {
        if (primaryController == null)
        {
            return false;
        }
        if (controller == primaryController)
        {
            return true;
        }
        if ((controller.type == ControllerType.Keyboard && primaryController.type == ControllerType.Keyboard) ||
            (controller.type == ControllerType.Keyboard && primaryController.type == ControllerType.Mouse) ||
            (controller.type == ControllerType.Mouse && primaryController.type == ControllerType.Keyboard) ||
            (controller.type == ControllerType.Mouse && primaryController.type == ControllerType.Mouse))
        {
            return true;
        }
        return false;
    }

    
    public LocalizedText readyText; //not exactly multiplayer, open invites might be two different controllers set to the same player.

    /// <summary>
    /// The setter acts only on a real change, logging when verbose and refreshing the label;
    /// assigning the current value does nothing.
    /// </summary>
    public ReadyMenuUserState state
    {
        get { return _state; }
        set
        {
            if (_state != value)
            {
                if (readyMenu.logVerbose)
                {
                    Debug.Log(readyMenu + " " + readyText + " setting to: " + value);
                }

                _state = value;
                RefreshText();
            }
        }
    }

    /// <summary>
    /// readyMenu must be assigned before the state setter runs, because the setter and RefreshText
    /// both read it. The explicit RefreshText covers the case where the state already equals
    /// NotReady and the setter skips its refresh.
    /// </summary>
    public void Initialize(ReadyMenu readyMenu)
    {
        this.readyMenu = readyMenu;
        state = ReadyMenuUserState.NotReady;
        RefreshText();
    }

    /// <summary>
    /// In the Ready state, a device-specific label (keyboard/mouse or game controller) appears only
    /// when specific prompts are off and a primary controller is known; any other controller type
    /// falls back to the generic ready key. States not handled here leave the text unchanged.
    /// </summary>
    public void RefreshText()
    {
        if (state == ReadyMenuUserState.NotReady)
        {
            if (readyMenu.specificControllerPrompts)
            {
                readyText.ChangeText(ReadyMenu.notReadyKey);
            }
            else
            {
                readyText.ChangeText(ReadyMenu.notReadyPressButtonKey);
            }
        }
        else if (state == ReadyMenuUserState.Ready)
        {
            if (primaryController == null || readyMenu.specificControllerPrompts)
            {
                readyText.ChangeText(ReadyMenu.readyLocalizationKey);
            }
            else if (primaryController.type == ControllerType.Keyboard ||
                primaryController.type == ControllerType.Mouse)
            {
                readyText.ChangeText(ReadyMenu.mouseKeyboardKey);
            }
            else if (primaryController.type == ControllerType.Joystick)
            {
                readyText.ChangeText(ReadyMenu.gameControllerKey);
            }
            else
            {
                readyText.ChangeText(ReadyMenu.readyLocalizationKey);
            }
        }
        else if (state == ReadyMenuUserState.noControllerAvailable)
        {
            readyText.ChangeText(ReadyMenu.noControllersKey);
        }
    }

    public void Reset()
    {
        state = ReadyMenuUserState.NotReady;
    }
}
public class ReadyMenu : MonoBehaviour, IMenuScreen
{


    #region localization keys
    [Header("localization keys")]
    public static string readyLocalizationKey = "READYMENU_READY";
    public static string notReadyPressButtonKey = "READYMENU_NOTREADY";
    public static string notReadyKey = "READYMENU_NOTREADY2";
    public static string noControllersKey = "READYMENU_NOCONTROLLERS";
    public static string mouseKeyboardKey = "READYMENU_MOUSEKEYBOARD";
    public static string gameControllerKey = "READYMENU_GAMECONTROLLER";
    public static string promptAnyController = "COOP_READYPROMPT";
    public static string promptSpecificController = "COOP_READYPROMPTSPECIFICPLAYER";
    #endregion

    /// <summary>
    /// Fetched once in Initialize. Update indexes users with the same index, so users needs at
    /// least as many entries as this list.
    /// </summary>
    public IList<Player> players;

    public ReadyMenuSounds readyMenuSounds;

    /// <summary>
    /// Set only in Initialize from GameSettings; it switches the prompt text as well as the
    /// not-ready and ready labels.
    /// </summary>
    [HideInInspector]
    public bool specificControllerPrompts;

    [Header("Highlight Elements")]
    bool initialized = false;

    [Header("Read Text Fields")]
    public ReadyMenuUser[] users;
    public LocalizedText promptText;

    [Header("tunings")]
    float timeSpentAllReady = 0;
    public float durationBeforeProgression;
    [Header("debug")]
    public bool logVerbose;

    public void Initialize()
    {
        specificControllerPrompts = false;
        if (GameSettings.currentSettings.forceXboxUserPrompts)
        {
            specificControllerPrompts = true;
        }

        initialized = true;

        for (int i = 0; i < users.Length; ++i)
        {
            users[i].Initialize(this);
        }

        players = ReInput.players.GetPlayers(false);

        if (specificControllerPrompts)
        {
            promptText.ChangeText(promptSpecificController);
        }
    }

    /// <summary>
    /// Users are set NotReady before enabling, and OnEnable resets them again. Controllers lent out
    /// in an earlier round go back to player 1, so a new round starts from a single owner.
    /// </summary>
    public void Activate()
    {
        if (!initialized)
        {
            Initialize();
        }

        //make all user readiness not ready
        for (int i = 0; i < users.Length; ++i)
        {
            users[i].state = ReadyMenuUserState.NotReady;
        }

        //return floating controllers to their player
        BaseMultiplayerManager.ReturnAllFloatingControllersToPlayer1();

        enabled = true;
    }

    /// <summary>
    /// Scans the player's controllers in order and reports the first non-mouse one with a button
    /// down this frame; whichController stays null when the result is false.
    /// </summary>
    public bool GetAnyButtonDownActionless(Player player, out Controller whichController)
    {
        whichController = null;
        foreach (Controller candidateController in player.controllers.Controllers)
        {
            if (candidateController.type == ControllerType.Mouse) //we don't listen for mouse buttons, except for press to continue, which we handle elsewhere
            {
                continue;
            }
            if (candidateController.GetAnyButtonDown())
            {
                whichController = candidateController;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs only while enabled, and OnEnable initializes first, so players is set. Each not-ready
    /// player is checked in order: UIBack first, then a press on its own controllers, then
    /// borrowing from player 0.
    /// </summary>
    public void Update()
    {
        

        // Set when a player readies on its own controller this frame, so the same frame cannot
        // also lend one of player 0's controllers to another player.
        bool buttonPressedThisFrame = false;

        for (int i = 0; i < players.Count; ++i)
        {
            if (users[i].state != ReadyMenuUserState.Ready)
            {
                // UIBack from any not-ready player leaves for the player-number screen.
                if (players[i].GetButtonDown("UIBack"))
                {
                    GoToPlayerNumberMenu();
                }

                else if (GetAnyButtonDownActionless(players[i], out Controller controller))
                {
                    users[i].primaryController = controller;
                    users[i].state = ReadyMenuUserState.Ready;
                    buttonPressedThisFrame = true; //avoid player 1 to go backwards.
                    AudioManager.TriggerOneShotEvent(readyMenuSounds.readySound);
                    RumbleManager.TriggerRumbleReady(players[i], users[i].primaryController);

                    continue;
                }

                else if(i != 0 && users[0].state == ReadyMenuUserState.Ready) //make the rest of controllers able to test the next controllers in queue
                {
                    if (logVerbose)
                    {
                        Debug.Log("time to test other controllers");
                    }

                    // Spare controllers are searched only when player 0 holds at least one
                    // joystick; otherwise this user shows the no-controllers label. The NotReady
                    // assignment also clears an earlier noControllerAvailable state.
                    if (players[0].controllers.joystickCount > 0)
                    {
                        users[i].state = ReadyMenuUserState.NotReady; //we call don't ready here, but just in case we come back.
                        foreach (Controller candidateController in players[0].controllers.Controllers)
                        {
                            // Skips player 0's primary and, through ControllerMatchesPrimary, any
                            // keyboard or mouse when that primary is a keyboard or mouse.
                            if (users[0].ControllerMatchesPrimary(candidateController))
                            {
                                continue;
                            }

                            if (candidateController.type == ControllerType.Mouse)       //same deal, cannot anyDown a mouse
                            {
                                continue;
                            }

                            if (logVerbose)
                            {
                                Debug.Log("testing any button down on different controller" + candidateController.id);
                            }

                            if (candidateController.GetAnyButtonDown())
                            {
                                // While the flag is set, no controller can be claimed this frame;
                                // the scan keeps going but skips every pressed controller.
                                if (buttonPressedThisFrame)
                                {
                                    continue;           //continue instead of break because mouse controller will be always later than joystick.
                                }
                                if (logVerbose)
                                {
                                    Debug.Log("button is down " + candidateController.id);
                                }
                                users[i].primaryController = candidateController;
                                users[i].state = ReadyMenuUserState.Ready;
                                // Keyboard and mouse move together, matching how
                                // ControllerMatchesPrimary treats them as one device, while a
                                // joystick moves alone. The true argument tells Rewired to remove
                                // the controller from other players, which takes it from player 0.
                                if (candidateController.type == ControllerType.Keyboard || candidateController.type == ControllerType.Mouse)
                                {
                                    players[i].controllers.AddController(ReInput.controllers.Mouse, true);
                                    players[i].controllers.AddController(ReInput.controllers.Keyboard, true);
                                }
                                else
                                {
                                    players[i].controllers.AddController(candidateController, true);
                                }
                                AudioManager.TriggerOneShotEvent(readyMenuSounds.readySound);
                                RumbleManager.TriggerRumbleReady(players[i], users[i].primaryController);

                                break;
                            }
                        }
                        
                    }
                    else
                    {
                        users[i].state = ReadyMenuUserState.noControllerAvailable;
                    }

                    
                }

                continue;
            }

            
            
            // A ready player unreadies with UIBack. For every player after index 0, that player's
            // floating controllers are returned to player 1 first.
            if (players[i].GetButtonDown("UIBack"))
            {
                if (i != 0) //this is active because player 1 may have player two moving around.
                {
                    BaseMultiplayerManager.ReturnFloatingControllersToPlayer1(players[i]);
                }
                users[i].state = ReadyMenuUserState.NotReady;
                AudioManager.TriggerOneShotEvent(readyMenuSounds.unreadySound);
                continue;
            }
        }

        // Example: with durationBeforeProgression at 1.5 and 60 frames per second, about 90
        // consecutive all-ready frames pass before progressing; a single frame with anyone not
        // ready restarts the count.
        if (AreAllReady())
        {
            if (logVerbose)
            {
                Debug.Log("everyone is ready, time to continue");
            }

            timeSpentAllReady += Time.deltaTime;
            if (timeSpentAllReady >= durationBeforeProgression)
            {
                ContinueToSaveMenu();
            }
        }

        else
        {
            timeSpentAllReady = 0;
        }
    }

    public void GoToPlayerNumberMenu()
    {
        if (logVerbose)
        {
            Debug.Log("go to player number menu");
        }


        enabled = false;
        BaseMultiplayerManager.ReturnAllFloatingControllersToPlayer1();
        AudioManager.TriggerOneShotEvent(readyMenuSounds.backSound);
        MainMenuBase.instance.playerNumberMenu.Activate();
    }
    public void GoToMainMenu()
    {

        if (logVerbose)
        {
            Debug.Log("go to main menu");
        }
        enabled = false;
        BaseMultiplayerManager.ReturnAllFloatingControllersToPlayer1();
        AudioManager.TriggerOneShotEvent(readyMenuSounds.backSound);
        MainMenuBase.instance.mainMenu.Activate();
    }

    /// <summary>
    /// Returns true for an empty users array. Any user in a state other than Ready, including
    /// noControllerAvailable, makes it false.
    /// </summary>
    public bool AreAllReady()
    {
        bool isAnyoneNotReady = false;
        foreach (ReadyMenuUser currentUser in users)
        {
            if (currentUser.state != ReadyMenuUserState.Ready)
            {
                isAnyoneNotReady = true;
            }
        }
        return !isAnyoneNotReady;
    }

    /// <summary>
    /// Progression goes through PlayerNumberMenu so that the preferred player count is set to 2 on
    /// the way to the save menu.
    /// </summary>
    public void ContinueToSaveMenu()
    {
        enabled = false;
        AudioManager.TriggerOneShotEvent(readyMenuSounds.progressSound);
        MainMenuBase.instance.playerNumberMenu.GoToSaveMenuTwoPlayer();
    }

    public void Left()
    {
        
    }

    public void Right()
    {
        
    }

    public void Up()
    {
        
    }

    public void Down()
    {
        
    }

    public void Accept()
    {
        
    }

    public void Back()
    {
        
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
        GoToPlayerNumberMenu();
    }

    /// <summary>
    /// Users are reset here as well as in Activate, so enabling the screen by any route starts
    /// everyone as NotReady.
    /// </summary>
    public void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }

        foreach (ReadyMenuUser user in users)
        {
            user.Reset();
        }

        UIInputManager.Subscribe(this);
        MainMenuBase.instance.mainMenu.SetSwappableGroupTo(MainMenu.SwappableMenu.ReadyMenu);
    }

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }
}
