/*
 * Builds and drives a rebinding menu for one player, in joystick or keyboard-and-mouse mode as
 * chosen by rebindType. Initialize generates the option list, turns each element into UI rows and
 * LittleMenu commands, and then creates a Rebinder whose completion and disallowed-press events
 * feed back into this menu. Selecting a rebindable row disables every row and hands input capture
 * to the Rebinder until OnRebindComplete re-enables them after a short delay. Clearing, resetting,
 * a successful rebind or a stick swap sets _saveOnExit. Leaving the menu or switching players goes
 * through TryLeavingPlayer, which refuses while an enabled action has no binding and otherwise
 * saves the maps.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using FMODUnity;
using Rewired.Platforms;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;
using TMPro;

public class RebindMenu : Menu
{
    /// <summary>
    /// Localization keys shown through SetMissingPrompt: an action left unbound, no joystick on any
    /// player, a confirm press from another player's joystick, and joysticks present but none with
    /// this player.
    /// </summary>
    [SerializeField] string MISSING_REBIND = "REBIND_MISSING_BINDING";
    [SerializeField] string MISSING_CONTROLLER = "REBIND_MISSING_CONTROLLER";
    [SerializeField] string WRONG_CONTROLLER = "REBIND_WRONG_CONTROLLER";
    [SerializeField] string NONE_ALLOCATED = "REBIND_NONE_ALLOCATED";
    [HideInInspector] public int currentPlayerId = 0;
    /// <summary>
    /// Looked up on every access, so once currentPlayerId changes, all reads of player, joystick
    /// and controller state follow the new player.
    /// </summary>
    public PlayerControlDetails playerControlDetails => ControllerSorter.playerControlDetails[currentPlayerId];

    private Rebinder _rebinder;
    public Rebinder rebinder { get { return _rebinder; } private set { _rebinder = value; } }
    [SerializeField] SettingsMenu settingsMenu;
    [SerializeField] public Rebinder.RebindType rebindType;

    [SerializeField] GameObject settingRebindPrefab;
    [SerializeField] GameObject settingOptionPrefab;

    [SerializeField, FMODUnity.EventRef] string SFXtoggleEvent = "event:/UI/ui_options_toggle";
    [SerializeField, FMODUnity.EventRef] string SFXRebindClear = "event:/UI/ui_options_toggle";
    [SerializeField, FMODUnity.EventRef] string SFXRebindSuccess = "event:/UI/ui_options_toggle";
    [SerializeField, FMODUnity.EventRef] string SFXRebindFail = "event:/UI/ui_options_toggle";

    [SerializeField] LocalizedText issuePromptText;

    /// <summary>
    /// Controller and glyph type last stored by UpdateControllerType; in joystick mode controller
    /// is null while the player has no active joystick.
    /// </summary>
    [HideInInspector] public Controller controller;
    [HideInInspector] public ControllerText.ControllerGlyphType controllerGlyphType;
    /// <summary>
    /// True from StartToRebind until 0.1 s after the rebind ends; Up, Down, Accept, Back and
    /// Tertiary ignore input while it is set.
    /// </summary>
    [HideInInspector] bool waitingForInput;
    [HideInInspector] float timeAtStartRebind;
    [HideInInspector] RebindableMenuOption rebindOption;
    /// <summary>
    /// Set by any binding change and cleared by MenuEnter; TryLeavingPlayer only writes rebind data
    /// while it is true.
    /// </summary>
    bool _saveOnExit;

    /// <summary>
    /// _moveStickSetting is only created in joystick mode, and _swapPlayerSetting only there in the
    /// main menu or multiplayer, so either may be null.
    /// </summary>
    SettingsOption _moveStickSetting;
    SettingsOption _swapPlayerSetting;

    [Header("title")]
    public string[] titleStringTableKeysPerPlayer;

    protected override void Initialize()
    {
        if (littleMenu == null)
        {
            littleMenu = new LittleMenu();
        }
        List<SettingsPadding> elements = GenerateMenuOptions();
        ProcessElements(elements);

        // The Rebinder is created after the options exist because UpdateControllerType both
        // finishes any rebind through it and, in joystick mode, writes to _moveStickSetting.
        rebinder = new Rebinder(rebindType, playerControlDetails.player);
        rebinder.onRebindFinishedEvent += OnRebindComplete;
        rebinder.onDisallowedElementPressed += OnDisallowedRebindElement;
        UpdateControllerType();

        littleMenu.onSelectionChange += UpdateHighlight;

        RefreshAll();
        initialized = true;

        issuePromptText.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        rebinder.onRebindFinishedEvent -= OnRebindComplete;
        rebinder.onDisallowedElementPressed -= OnDisallowedRebindElement;
        littleMenu.onSelectionChange -= UpdateHighlight;
        // _moveStickSetting exists only in joystick mode, hence the null check before
        // unsubscribing.
        if(_moveStickSetting != null)
        {
            _moveStickSetting.onChangePresave -= OnStickSelectionChange;
        }
    }

    protected override List<SettingsPadding> GenerateMenuOptions()
    {
        List<SettingsPadding> elements = new List<SettingsPadding>();
        // Type-specific rows come first; the reset and back buttons are appended after them in
        // both modes.
        if(rebindType == Rebinder.RebindType.Joystick)
        {
            GenerateControllerOptions(elements);
        }
        else
        {
            GenerateKeyboardOptions(elements);
        }

        elements.Add(new SettingsPadding());
        elements.Add(new SettingsButton("REBIND_RESET", ResetToDefault, ""));
        elements.Add(new SettingsPadding());
        elements.Add(new SettingsButton("BACK", TryGoingBack, exitMenuSound));
        return elements;
    }

    void GenerateControllerOptions(List<SettingsPadding> elements)
    {
        // The player selector appears only in the main menu or in multiplayer; its preCheck runs
        // TryLeavingPlayer, so switching is refused while an action is unbound, and pending
        // changes are saved first.
        if(settingsMenu.isInMainMenu || BaseMultiplayerManager.isMultiplayer)
        {
            var playerSetting = new RebindPlayerSetting("REBIND_PLAYERLABEL", 0, 0);
            playerSetting.OnPreferenceChangedEvent += ToggleCurrentPlayer;
            _swapPlayerSetting = new SettingsOption(playerSetting, true, SFXtoggleEvent, true);
            _swapPlayerSetting.Menu.preCheck = TryLeavingPlayer;
            elements.Add(_swapPlayerSetting);
        }
        elements.Add(new SettingsPadding());
        // The stick row's preCheck is DoesControllerHaveStickOption, which reports false only for
        // a controller that RebindDataManager.IsSingleJoyconController matches.
        _moveStickSetting = new SettingsOption(SettingsWardrobe.Instance.SwappedMoveStick, true, SFXtoggleEvent, true);
        _moveStickSetting.onChangePresave += OnStickSelectionChange;
        _moveStickSetting.Menu.preCheck = DoesControllerHaveStickOption;
        elements.Add(_moveStickSetting);

        // The action ids are passed through to the rebinder; the controller and keyboard lists
        // share the same action set and order.
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Run, "ACTION_RUN", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Beak, "ACTION_GRAB", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Honk, "ACTION_HONK", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Crouch, "ACTION_BEND", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.FlapAxis, "ACTION_FLAP", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.ZoomIn, "ACTION_ZOOMIN", false, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Camera, "ACTION_ZOOMOUT", false, AxisRange.Full));
    }

    void GenerateKeyboardOptions(List<SettingsPadding> elements)
    {
        // Up and Down share Move_Y and Left and Right share Move_X, each split into the positive
        // and negative half of the axis.
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Move_Y, "REBIND_UP", true, AxisRange.Positive));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Move_Y, "REBIND_DOWN", true, AxisRange.Negative));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Move_X, "REBIND_LEFT", true, AxisRange.Negative));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Move_X, "REBIND_RIGHT", true, AxisRange.Positive));

        elements.Add(new SettingsPadding());
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.MouseMove, "REBIND_MOUSE_MOVE", true, AxisRange.Full));
        
        elements.Add(new SettingsPadding());

        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Run, "ACTION_RUN", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Beak, "ACTION_GRAB", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Honk, "ACTION_HONK", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Crouch, "ACTION_BEND", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.FlapAxis, "ACTION_FLAP", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.ZoomIn, "ACTION_ZOOMIN", true, AxisRange.Full));
        elements.Add(new RebindableMenuOption(this, RewiredConsts.Action.Camera, "ACTION_ZOOMOUT", true, AxisRange.Full));
    }

    /// <summary>
    /// Each non-padding element is appended to options and its Select to littleMenu.menuCommands in
    /// the same step, so a littleMenu selection index is also an index into options, which
    /// ClearSelectedAction relies on. Padding only gets its UI.
    /// </summary>
    void ProcessElements(List<SettingsPadding> elements)
    {
        options = new List<SettingsButton>();
        foreach (var element in elements)
        {
            // The comparison is by exact type, so a subclass of one of these types takes the
            // padding branch.
            if (element.GetType() == typeof(RebindableMenuOption))
            {
                RebindableMenuOption rebind = (RebindableMenuOption)element;
                rebind.Initialize(settingRebindPrefab, settingsUIList.transform);

                // Captured in a local inside each iteration so every hover callback reports its
                // own position in options; for example, the third option added reports 2.
                int currentOptionsIndex = options.Count;
                rebind.OnSettingHoveredEvent += (bool val) => OnOptionHovered(currentOptionsIndex, val);

                options.Add(rebind);
                rebind.buttonCommand = () => StartToRebind(rebind);
                littleMenu.menuCommands.Add(rebind.Select);
            }
            else if (element.GetType() == typeof(SettingsOption))
            {
                SettingsOption option = (SettingsOption)element;
                option.Initialize(settingOptionPrefab, settingsUIList.transform);

                littleMenu.menuCommands.Add(option.Select);
                littleMenu.subNexts.Add(option.Menu.Next);
                littleMenu.subPreviouses.Add(option.Menu.Previous);
                littleMenu.optionsEnabledState.Add(true);

                int currentOptionsIndex = options.Count;
                option.OnSettingHoveredEvent += (bool val) => OnOptionHovered(currentOptionsIndex, val);

                options.Add(option);
            }
            else if (element.GetType() == typeof(SettingsButton))
            {
                SettingsButton settingsButton = (SettingsButton)element;
                settingsButton.Initialize(settingButtonPrefab, settingsUIList.transform);

                littleMenu.menuCommands.Add(settingsButton.Select);
                // Plain buttons have no sub-choices, so left and right map to Dummy.
                littleMenu.subNexts.Add(Dummy);
                littleMenu.subPreviouses.Add(Dummy);

                littleMenu.optionsEnabledState.Add(true);

                int currentOptionsIndex = options.Count;
                settingsButton.OnSettingHoveredEvent += (bool val) => OnOptionHovered(currentOptionsIndex, val);

                options.Add(settingsButton);
            }
            else
            {
                element.Initialize(settingPaddingPrefab, settingsUIList.transform);
            }
        }
        OverwriteSpecificSounds();
    }

    /// <summary>
    /// Cancels any running rebind, then reads the player's active joystick or last active keyboard.
    /// Returns true only when the controller or glyph type differs from the stored one, which
    /// OnActiveJoystickChanged uses to decide whether to refresh.
    /// </summary>
    public bool UpdateControllerType()
    {
        rebinder.FinishRebind(false);

        Controller newController;
        ControllerText.ControllerGlyphType newControllerGlyphType;

        if (rebindType == Rebinder.RebindType.Joystick)
        {
            newController = playerControlDetails.activeJoystick;
            if(newController != null)
            {
                newControllerGlyphType = ControllerText.GetControllerGlyphType(newController);
            }
            else
            {
                newController = null;
                newControllerGlyphType = ControllerText.GetDefaultControllerGlyphForCurrentPlatform();
            }
        }
        else
        {
            newController = playerControlDetails.player.controllers.GetLastActiveController(Rewired.ControllerType.Keyboard);
            newControllerGlyphType = ControllerText.ControllerGlyphType.KeyboardMouse;
        }

        if (newController != controller || newControllerGlyphType != controllerGlyphType)
        {
            controller = newController;
            controllerGlyphType = newControllerGlyphType;
            if(rebindType == Rebinder.RebindType.Joystick)
            {
                // Without a joystick the stick row shows the left-stick option; otherwise it shows
                // the stored choice for the new joystick and this player, set silently.
                int value = SwapMoveStickSetting.LEFT_STICK_OPTION;
                if (newController != null)
                {
                    value = SettingsWardrobe.UseRightStick(newController as Joystick, playerControlDetails.player) ? SwapMoveStickSetting.RIGHT_STICK_OPTION : SwapMoveStickSetting.LEFT_STICK_OPTION;
                }
                _moveStickSetting.Menu.SetCurrentSelection(value, silently:true);
            }
            return true;
        }
        return false;
    }

    public override void MenuEnter()
    {
        base.MenuEnter();
        // Entering always starts on the first row with _saveOnExit cleared, so a player switch
        // through MenuEnter also starts with nothing pending.
        littleMenu.SetCurrentSelection(0, true);
        UpdateControllerType();
        _saveOnExit = false;

        if (rebindType == Rebinder.RebindType.Joystick)
            titleText.ChangeText("REBIND_TITLE");
        else
            titleText.ChangeText("REBIND_KEYBOARD_TITLE");

        issuePromptText.gameObject.SetActive(false);

        RefreshAll();
    }

    public void ResetToDefault()
    {
        // In joystick mode, each map the player holds for the active joystick is reloaded by its
        // category and layout, and nothing changes when the player has no joystick or no maps. In
        // keyboard mode, the default keyboard and mouse maps are loaded.
        Rewired.Player.ControllerHelper.MapHelper maps = playerControlDetails.player.controllers.maps;

        if(rebindType == Rebinder.RebindType.Joystick)
        {
            Rewired.Controller player_controller = playerControlDetails.activeJoystick;
            if(!playerControlDetails.hasJoystick)
            {
                return;
            }
            List<Rewired.ControllerMap> controllerMaps = new List<Rewired.ControllerMap>(
                maps.GetMaps(player_controller));
            if (controllerMaps == null || controllerMaps.Count == 0) return;
            foreach (ControllerMap controllerMap in controllerMaps)
            {
                maps.LoadMap(player_controller.type, player_controller.id,
                controllerMap.categoryId, controllerMap.layoutId);
            }

            if (player_controller.type == ControllerType.Joystick)
            {
                SettingsWardrobe.Instance.SwappedMoveStick.ResetToDefault(player_controller, playerControlDetails.player);
            }
        }
        else
        {
            maps.LoadDefaultMaps(Rewired.ControllerType.Keyboard);
            maps.LoadDefaultMaps(Rewired.ControllerType.Mouse);
        }

        // Every SettingsOption or subclass is reset as well, except the player selector, so a
        // reset never switches the player being edited.
        foreach(var option in options)
        {
            if (option != _swapPlayerSetting)
            {
                if (option.GetType().IsSubclassOf(typeof(SettingsOption)) || option.GetType() == typeof(SettingsOption))
                {
                    ((SettingsOption)option).ResetToDefault();
                }
            }
        }

        _saveOnExit = true;
        RefreshAll();
    }

    public void StartToRebind(RebindableMenuOption rebindableMenuOption)
    {
        // A rebind is refused for options disabled on this controller, in joystick mode without a
        // joystick, and when the confirm press came from a different player's joystick.
        if (rebindableMenuOption.IsDisabledForController()) return;

        if(!playerControlDetails.hasJoystick && (rebindType == Rebinder.RebindType.Joystick))
        {
            ShowNoControllerPrompt();
            return;
        }

        if(rebindType == Rebinder.RebindType.Joystick)
        {
            Player confirmingPlayer = null;
            // Looks for a player whose active controller is a joystick and who pressed UIConfirm
            // this frame; when several match, the last one in the players list wins.
            foreach(var player in BaseManager.instance.players)
            {
                var control_details = ControllerSorter.playerControlDetails[player.id];
                var c = control_details.activeController;
                if(c != null && c.type == ControllerType.Joystick && player.GetButtonDown(RewiredConsts.Action.UIConfirm))
                {
                    confirmingPlayer = player;
                }
            }

            if(confirmingPlayer != null && confirmingPlayer != playerControlDetails.player)
            {
                SetMissingPrompt(WRONG_CONTROLLER);
                return;
            }
        }

		rebindOption = rebindableMenuOption;
        timeAtStartRebind = Time.time;

        waitingForInput = true;
        // Every row is made non-interactable while the Rebinder waits for input.
        for (int i = 0; i < options.Count; i++)
        {
            options[i].buttonUI.SetInteractable(false);
        }

		if(rebindType == Rebinder.RebindType.Joystick)
        {
            rebinder.StartRebind(rebindableMenuOption, playerControlDetails.activeJoystick);
        }
		else
        {
            rebinder.StartRebind(rebindableMenuOption, playerControlDetails.player.controllers.Keyboard);
        }
        rebindableMenuOption.StartToRebind();
    }

    public void ClearSelectedAction()
    {
        // Gamepad mode also needs a controller to clear from.
        if (littleMenu.currentSelection == LittleMenu.UNSET) return;
        if (rebindType == Rebinder.RebindType.Joystick && controller == null) return;

        // Relies on options and littleMenu sharing indices; non-rebindable rows such as buttons
        // fall through to a plain refresh.
        RebindableMenuOption rebindableMenuOption = options[littleMenu.currentSelection] as RebindableMenuOption;
        if (rebindableMenuOption != null)
        {
            rebinder.ClearAction(controller, rebindableMenuOption.action, rebindableMenuOption.axisRange);
            _saveOnExit = true;
            if (!string.IsNullOrWhiteSpace(SFXRebindClear)) AudioManager.TriggerOneShotEvent(SFXRebindClear);
        }
        RefreshAll();
    }

    public void OnRebindComplete(bool successfulRebind)
    {
        // Or-assigned so that a failed attempt never clears a change made earlier in this visit.
        _saveOnExit |= successfulRebind;
        if (successfulRebind)
        {
            if (!string.IsNullOrWhiteSpace(SFXRebindSuccess)) AudioManager.TriggerOneShotEvent(SFXRebindSuccess);
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(SFXRebindFail)) AudioManager.TriggerOneShotEvent(SFXRebindFail);
        }

        // Input stays blocked for 0.1 s of real time after the rebind ends, unaffected by
        // Time.timeScale.
        StartCoroutine(RenableInputWithDelay());
        RefreshAll();
    }

    IEnumerator RenableInputWithDelay(float delay = 0.1f)
    {
        yield return new WaitForSecondsRealtime(delay);
        waitingForInput = false;
        for (int i = 0; i < options.Count; i++)
        {
            options[i].buttonUI.SetInteractable(true);
        }
    }

    void OnStickSelectionChange()
    {
        // Acts only for a real joystick in joystick mode; the new choice is stored for this
        // controller and player, applied at once and marked for saving.
        if(rebindType != Rebinder.RebindType.Joystick || controller == null || controller.type != ControllerType.Joystick)
        {
            return;
        }
        int selected = _moveStickSetting.Menu.currentSelection;
        SettingsWardrobe.Instance.SwappedMoveStick.SetValue(controller, playerControlDetails.player, selected);
        SettingsWardrobe.Instance.SwappedMoveStick.ManualApply();
        _saveOnExit = true;
        // After a stick swap, bindings on the newly used movement stick would conflict; the
        // conflicts with the chosen stick's map category are cleared.
        RemoveStickConflicts();
    }

    public void RemoveStickConflicts()
    {
        if (controller == null || controller.type != ControllerType.Joystick)
        {
            return;
        }
        bool removed = false;
        // Conflicts are removed against the category of the stick now used for movement, and the
        // menu refreshes only if a binding was actually removed.
        if (SettingsWardrobe.UseRightStick(controller as Joystick, playerControlDetails.player))
        {
            removed |= rebinder.RemoveStickConflicts(RewiredConsts.Category.moveStickR, controller);
        }
        else
        {
            removed |= rebinder.RemoveStickConflicts(RewiredConsts.Category.moveStickL, controller);
        }
        if (removed)
        {
            RefreshAll();
        }
    }

    public override void RefreshAll()
    {
        base.RefreshAll();
        // A controller without a stick option shows the not-applicable string instead of a stick
        // choice.
        DoesControllerHaveStickOption(out bool hasStick);
        if (!hasStick)
            _moveStickSetting.settingUI.SetValue(RebindableMenuOption.NOTAPPLICABLE_STRING);

        // The issue prompt is hidden once no action is missing a binding, except in joystick mode
        // with no joystick, where the no-controller prompt stays visible.
        if (!CheckForMissingRebinds())
        {
            if (rebindType == Rebinder.RebindType.KeyboardMouse || playerControlDetails.hasJoystick)
                issuePromptText.gameObject.SetActive(false);
        }
    }

    void OnDisallowedRebindElement()
    {
        if (!string.IsNullOrWhiteSpace(SFXRebindFail)) AudioManager.TriggerOneShotEvent(SFXRebindFail);
    }

    public void SetMissingPrompt(string locString)
    {
        issuePromptText.ChangeText(locString);
        issuePromptText.gameObject.SetActive(true);
    }

    public void BackToOptions()
    {
        MenuExit();
        settingsMenu.ActivateFromRebind();
    }

    public void TryGoingBack()
    {
        TryGoingBack(false);
    }

    public void TryLeavingPlayer(out bool wasSucessful)
    {
        wasSucessful = false;
        // Because && binds tighter than ||, leaving is allowed when nothing is missing, or in
        // joystick mode without a joystick; otherwise the missing-binding prompt is shown.
        if (!CheckForMissingRebinds() || !playerControlDetails.hasJoystick && (rebindType == Rebinder.RebindType.Joystick))
        {
            if (_saveOnExit)
            {
                // Joystick changes are saved together with the stick preference, and all joystick
                // maps are reloaded. Any other case, including joystick mode without a joystick,
                // saves this player's keyboard and mouse maps, then loads or copies them for every
                // other player with a keyboard except PLAYER1ID.
                if (rebindType == Rebinder.RebindType.Joystick && playerControlDetails.hasJoystick)
                {
                    RebindDataManager.Save(playerControlDetails.activeJoystick, playerControlDetails.player);
                    SettingsWardrobe.Instance.SwappedMoveStick.Save();
                    RebindDataManager.LoadAll(Rewired.ControllerType.Joystick);
                }
                else
                {
                    RebindDataManager.Save(Rewired.ControllerType.Mouse, playerControlDetails.player);
                    RebindDataManager.Save(Rewired.ControllerType.Keyboard, playerControlDetails.player);
                    foreach (var details in ControllerSorter.playerControlDetails)
                    {
                        if(details.playerId != BaseMultiplayerManager.PLAYER1ID && details.player.controllers.hasKeyboard)
                        {
                            ControllerManager.LoadOrCopyMapping(ReInput.controllers.Mouse, details.player);
                            ControllerManager.LoadOrCopyMapping(ReInput.controllers.Keyboard, details.player);
                        }
                    }
                }
            }
            wasSucessful = true;
        }
        else
        {
            SetMissingPrompt(MISSING_REBIND);
        }
    }

    public void DoesControllerHaveStickOption(out bool hasStick)
    {
        if (RebindDataManager.IsSingleJoyconController(controller))
        {
            hasStick = false;
            return;
        }
        hasStick = true;
    }

    public void TryGoingBack(bool withSound)
    {
        // Back exits only when TryLeavingPlayer allows it; the prompt is then hidden and, when
        // requested and set, the exit sound plays.
        TryLeavingPlayer(out bool wasSucessful);
        if (wasSucessful)
        {
            BackToOptions();
            issuePromptText.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(exitMenuSound) & withSound)
            {
                AudioManager.TriggerOneShotEvent(exitMenuSound);
            }
        }
    }

    private bool CheckForMissingRebinds()
    {
        // Returns true as soon as one rebindable option has no maps and is not disabled for the
        // current controller; buttons and settings rows are skipped.
        for (int i = 0; i < options.Count; i++)
        {
            RebindableMenuOption rebindableMenuOption = options[i] as RebindableMenuOption;
            if (rebindableMenuOption != null)
            {
                if (!rebindableMenuOption.HasMaps() && !rebindableMenuOption.IsDisabledForController())
                    return true;
            }
        }

        return false;
    }

    void SetCurrentPlayer(int playerId)
    {
        // Switching updates the Rebinder's player and re-enters the menu, which reselects the
        // first row, rereads the controller, clears _saveOnExit and refreshes.
        if (currentPlayerId == playerId)
            return;

        currentPlayerId = playerId;
        rebinder.player = playerControlDetails.player;
        MenuEnter();
    }

    void ToggleCurrentPlayer()
    {
        // Toggles only between players 0 and 1: 0 becomes 1, and any other id becomes 0.
        int player = 0;
        if(currentPlayerId == 0)
        {
            player = 1;
        }
        SetCurrentPlayer(player);
    }

    void ShowNoControllerPrompt()
    {
        // MISSING_CONTROLLER when no player has a joystick; NONE_ALLOCATED when some player has
        // one but this player does not.
        bool noneAllocated = true;
        foreach(var details in ControllerSorter.playerControlDetails)
        {
            if(details.hasJoystick)
            {
                noneAllocated = false;
            }
        }
        if(noneAllocated)
            SetMissingPrompt(MISSING_CONTROLLER);
        else
            SetMissingPrompt(NONE_ALLOCATED);
    }

    /// <summary>
    /// Left and Right step through the selected row's sub-choices and do not check waitingForInput.
    /// </summary>
    public override void Left()
    {
        littleMenu.SubPrevious();
    }

    public override void Right()
    {
        littleMenu.SubNext();
    }

    public override void Up()
    {
        if(waitingForInput) return;
        littleMenu.Previous();
    }

    public override void Down()
    {
        if(waitingForInput) return;
        littleMenu.Next();
    }

    public override void Accept()
    {
        if(waitingForInput) return;
        littleMenu.Select();
    }

    public override void Back()
    {
        if(waitingForInput) return;
        TryGoingBack(true);
    }

    public override void Tertiary()
    {
        if(waitingForInput) return;

        // Tertiary clears the selected action; in joystick mode without a joystick it shows the
        // controller prompt instead.
        if(!playerControlDetails.hasJoystick && (rebindType == Rebinder.RebindType.Joystick))
        {
            ShowNoControllerPrompt();
            return;
        }

        ClearSelectedAction();
    }

    public override void Esc()
    {
        Back();
    }

    public void OnEnable()
    {
        // Each enable resets the player selector to its first entry, hides the settings menu and
        // registers this menu for UI input.
        if(_swapPlayerSetting != null)
        {
            _swapPlayerSetting.Menu.SetCurrentSelection(0, silently:false);
        }
        gameObject.SetActive(true);
        UIInputManager.Subscribe(this);
        settingsMenu.gameObject.SetActive(false);

        // Subscribing and unsubscribing both depend on rebindType, so it must not change while the
        // menu is enabled.
        if (rebindType == Rebinder.RebindType.Joystick)
            ControllerSorter.onRefreshJoystick += OnActiveJoystickChanged;
    }

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);

        if (rebindType == Rebinder.RebindType.Joystick)
            ControllerSorter.onRefreshJoystick -= OnActiveJoystickChanged;
    }

    /// <summary>
    /// Refreshes only when the active joystick or its glyph type actually changed.
    /// </summary>
    public void OnActiveJoystickChanged()
    {
        if (UpdateControllerType())
            RefreshAll();
    }
}
