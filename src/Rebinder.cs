/*
 * Runs Rewired InputMapper sessions that capture the next input and bind it to one action, either
 * for a joystick or for keyboard plus mouse. StartRebind puts ControllerManager into rebind mode
 * and starts one mapper for joysticks, or both for keyboard and mouse, against the player's
 * Default maps. A mapped input, a stop, or a disconnect of the joystick being bound ends in
 * FinishRebind. FinishRebind stops both mappers, returns to UI mode and raises
 * onRebindFinishedEvent. Conflicts are answered by deleting clashing element maps and replacing.
 * OnIsElementAllowed rejects reserved elements and controllers of the other type. ClearAction and
 * RemoveStickConflicts delete bindings directly.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Rewired;
using Rewired.Data.Mapping;
using Rewired.Utils;
using Rewired.Platforms;
using Rewired.ComponentControls;
using Rewired.ComponentControls.Data;
using Rewired.Data.Mapping.Extension;
using Rewired.UI;

public class Rebinder
{
	public enum RebindType{ Joystick, KeyboardMouse };

	InputMapper.ConflictFoundEventData conflictFoundEventData;
	InputMapper inputMapper = new InputMapper();
	InputMapper keyboardInputMapper = new InputMapper();

	RebindType rebindType;

	Controller bindJoystick;
	RebindableMenuOption rebindOption;

	public System.Action<bool> onRebindFinishedEvent;

	public System.Action onDisallowedElementPressed;


	/// <summary>
	/// Map lookups use these Default category and layout names; layoutId pairs with a category id
	/// in RemoveStickConflicts.
	/// </summary>
	const string categoryName = "Default";
	const string layoutName = "Default";
	const int layoutId = 0;

	/// <summary>
	/// Marks no element; lastDisallowedElementIndex is reset to it at each StartRebind.
	/// </summary>
	const int UNSET = -1;

	public bool IsBinding { get; private set; }

	int lastDisallowedElementIndex = UNSET;
	Pole lastDisallowedAxisPole = Pole.Negative;

	Player _player;
	public Player player
	{
		get
		{
			return _player;
		}
		set
		{
			if (_player != value)
			{
				_player = value;
			}
		}
	}

	public Rebinder(RebindType rebindControllerType, Player player)
	{
		rebindType = rebindControllerType;
		// When Rewired is not ready, only the type is stored: the mappers keep default options, no
		// handlers are attached and player stays null.
		if (!ReInput.isReady) return;

		// Each mapper listens for at most five seconds per session.
		inputMapper.options.timeout = 5f;
		keyboardInputMapper.options.timeout = 5f;
		// Mouse movement is ignored so moving the mouse during a keyboard/mouse rebind cannot bind
		// a mouse axis.
		inputMapper.options.ignoreMouseXAxis = true;
		inputMapper.options.ignoreMouseYAxis = true;
		// A modifier such as Shift can be bound on its own, but key-plus-modifier combinations are
		// not captured.
		keyboardInputMapper.options.allowKeyboardModifierKeyAsPrimary = true;
		keyboardInputMapper.options.allowKeyboardKeysWithModifiers = false;

		ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		

		inputMapper.InputMappedEvent += OnInputMapped;
		inputMapper.StoppedEvent += OnStopped;
		inputMapper.ConflictFoundEvent += OnConflictFound;
		inputMapper.options.isElementAllowedCallback = OnIsElementAllowed;

		
		// Both mappers share the same handlers; in a keyboard session whichever maps first calls
		// FinishRebind, which stops the other.
		keyboardInputMapper.InputMappedEvent += OnInputMapped;
		keyboardInputMapper.StoppedEvent += OnStopped;
		keyboardInputMapper.ConflictFoundEvent += OnConflictFound;
		keyboardInputMapper.options.isElementAllowedCallback = OnIsElementAllowed;


		this.player = player;
	}

	~Rebinder()
	{
		inputMapper.Stop();
		keyboardInputMapper.Stop();
		inputMapper.RemoveAllEventListeners();
		keyboardInputMapper.RemoveAllEventListeners();
		ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
	}

	/// <summary>
	/// Deletes the action's element maps from the player's Default maps: the given joystick's map,
	/// or the keyboard and mouse maps with id 0. With a half range only maps contributing to that
	/// pole go, e.g. Positive deletes only Positive-contribution maps; Full deletes all.
	/// </summary>
	public void ClearAction(Controller controller, int actionID, AxisRange range)
	{
		InputAction iaction = ReInput.mapping.GetAction(actionID);

		List<ActionElementMap> aemsInAction = new List<ActionElementMap>();

		if (rebindType == RebindType.Joystick)
		{
			ControllerMap cm = player.controllers.maps.GetMap(ControllerType.Joystick, controller.id, categoryName, layoutName);
			aemsInAction.AddRange(cm.GetElementMapsWithAction(actionID));
		}
		else
		{
			ControllerMap cm = player.controllers.maps.GetMap(ControllerType.Keyboard, 0, categoryName, layoutName);
			aemsInAction.AddRange(cm.GetElementMapsWithAction(actionID));

			cm = player.controllers.maps.GetMap(ControllerType.Mouse, 0, categoryName, layoutName);
			aemsInAction.AddRange(cm.GetElementMapsWithAction(actionID));
		}
		
		for(int i = 0; i < aemsInAction.Count; i++)
		{
			if (range != AxisRange.Full && !((aemsInAction[i].axisContribution == Pole.Positive && range == AxisRange.Positive)
				|| (aemsInAction[i].axisContribution == Pole.Negative && range == AxisRange.Negative)))
			{
				continue;
			}
			aemsInAction[i].controllerMap.DeleteElementMap(aemsInAction[i].id);
		}
	}

	public void StartRebind(RebindableMenuOption rebindable, Controller controller)
	{
		rebindOption = rebindable;

		bindJoystick = null;
		lastDisallowedElementIndex = UNSET;

		ControllerManager.SetModeRebind();
		IsBinding = true;

		// Joystick capture always uses the full axis range, while keyboard and mouse pass the
		// option's own range.
		if(rebindType == RebindType.Joystick)
		{
			bindJoystick = controller;
			inputMapper.Start(GetContext(ControllerType.Joystick, controller, rebindOption.action, AxisRange.Full));
		}
		else
		{
			keyboardInputMapper.Start(GetContext(ControllerType.Keyboard, controller, rebindOption.action, rebindOption.axisRange));
			inputMapper.Start(GetContext(ControllerType.Mouse, controller, rebindOption.action, rebindOption.axisRange));
		}
	}


	/// <summary>
	/// actionElementMapToReplace is null, so each capture adds a new element map rather than
	/// overwriting one. Keyboard and mouse use the player's controller 0 of that type and set
	/// actionRange. Joystick and Custom use the given controller and leave the range at its
	/// default. Other types return a context with no controllerMap.
	/// </summary>
	public InputMapper.Context GetContext(ControllerType controllerType, Controller joystick, int action, AxisRange range = AxisRange.Full)
	{
		
		InputMapper.Context context = new InputMapper.Context();
		context.actionId = action;
		context.actionElementMapToReplace = null;

		switch (controllerType)
		{
			case ControllerType.Keyboard:
			case ControllerType.Mouse:
				Controller activeController = player.controllers.GetController(controllerType, 0);
				context.actionRange = range;
				context.controllerMap = player.controllers.maps.GetMap(activeController.type, activeController.id, categoryName, layoutName);
				break;

			case ControllerType.Joystick:
			case ControllerType.Custom:
				context.controllerMap = player.controllers.maps.GetMap(joystick.type, joystick.id, categoryName, layoutName);
				break;
			default:
				break;
		}

		return context;
	}

	void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
	{
		if (!IsBinding) return;
		// Only the disconnect of the joystick being bound stops mapping; other controllers are
		// ignored.
		if (args.controller != null && args.controller == bindJoystick)
		{
			Debug.Log("Rebind Cancelled");
			inputMapper.Stop();
		}
	}

    void OnInputMapped(InputMapper.InputMappedEventData data)
    {
		// ReplaceOldMaps must run before FinishRebind clears rebindOption.
		rebindOption.ReplaceOldMaps(data.actionElementMap);
		FinishRebind(true);
	}

	void OnStopped(InputMapper.StoppedEventData data)
    {
		FinishRebind(false);
    }

    /// <summary>
    /// Guarded by IsBinding so it acts once per session even when both mappers, or a later stop,
    /// report in; the callback receives false for stops and cancels.
    /// </summary>
    public void FinishRebind(bool success)
	{
		if (!IsBinding) return;
		IsBinding = false;
		Debug.Log("Finishing Rebind");
		keyboardInputMapper.Stop();
		inputMapper.Stop();
		ControllerManager.SetModeUI();
		rebindOption = null;
		bindJoystick = null;
		if (onRebindFinishedEvent != null) onRebindFinishedEvent(success);
	}

	public void CancelBind()
	{
		if (!IsBinding) return;
		FinishRebind(false);
	}

	/// <summary>
	/// Each conflicting element map bound to a different action is deleted. One bound to the same
	/// action is deleted only when its axis range differs from the new assignment's. The mapper is
	/// then told to Replace. E.g. binding action A to a key held by action B removes B's binding.
	/// </summary>
	void OnConflictFound(InputMapper.ConflictFoundEventData data)
	{
		conflictFoundEventData = data;
		if (data.conflicts.Count > 0)
		{
			for (int i = 0; i < data.conflicts.Count; i++)
			{
				if(data.conflicts[i].elementMap.actionId != data.assignment.action.id)
				{
					data.assignment.controllerMap.DeleteElementMap(data.conflicts[i].elementMapId);
				}
				else if(data.conflicts[i].elementMap.axisRange != data.assignment.axisRange)
				{
					data.assignment.controllerMap.DeleteElementMap(data.conflicts[i].elementMapId);
				}
			}
		}
		conflictFoundEventData.responseCallback(InputMapper.ConflictResponse.Replace);
	}

	/// <summary>
	/// Collects the controller's do-not-rebind map and, for joysticks, the movement stick map for
	/// the side chosen by SettingsWardrobe.UseRightStick. An element in any of these is rejected.
	/// For non-axis elements, onDisallowedElementPressed is raised and the pole is recorded.
	/// Joystick sessions then reject keyboard and mouse input, and keyboard sessions reject
	/// everything else.
	/// </summary>
	bool OnIsElementAllowed(ControllerPollingInfo info)
	{
		List<ControllerMap> maps = new List<ControllerMap>();

		ControllerMap cm = player.controllers.maps.GetFirstMapInCategory(info.controller, RewiredConsts.Category.donotrebind);
		if (cm != null) maps.Add(cm);
		if(info.controllerType == ControllerType.Joystick) {
			if (SettingsWardrobe.UseRightStick(info.controller as Joystick, player)) {
				cm = player.controllers.maps.GetFirstMapInCategory(info.controller, RewiredConsts.Category.moveStickR);
				if (cm != null) maps.Add(cm);
			} else {
				cm = player.controllers.maps.GetFirstMapInCategory(info.controller, RewiredConsts.Category.moveStickL);
				if (cm != null) maps.Add(cm);
			}
			
		} 
		
		for(int m = 0; m < maps.Count; m++)
		{
			if (maps[m].ContainsElementIdentifier(info.elementIdentifierId))
			{
				if(info.elementType != ControllerElementType.Axis)
				{
					lastDisallowedAxisPole = info.axisPole;
					if (onDisallowedElementPressed != null)
					{
						onDisallowedElementPressed();
					}
				}
				lastDisallowedElementIndex = info.elementIndex;
				return false;
			}
		}

		if(rebindType == RebindType.Joystick)
		{

			if(info.controllerType == ControllerType.Keyboard || info.controllerType == ControllerType.Mouse)
			{
				return false;
			}
		}
		else
		{
			if(info.controllerType != ControllerType.Keyboard && info.controllerType != ControllerType.Mouse)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Deletes, from the controller's Default map, every element map whose element also appears in
	/// the stick map of the given category id. Returns true only if something was deleted, and
	/// false when there are no joysticks or either map is missing.
	/// </summary>
	public bool RemoveStickConflicts(int stickMapCatID, Controller controller)
	{
		if (player.controllers.joystickCount == 0) return false;

		Player.ControllerHelper.MapHelper helper = player.controllers.maps;
		ControllerMap menuMap = helper.GetMap(controller, categoryName, layoutName);
		if (menuMap == null) return false;
		IList<ActionElementMap> menuAems = menuMap.AllMaps;

		ControllerMap stickMap = helper.GetMap(controller, stickMapCatID, layoutId);
		if (stickMap == null) return false;
		IList<ActionElementMap> stickAems = stickMap.AllMaps;

		List<int> removeIDs = new List<int>();
		for (int i = 0; i < stickAems.Count; i++)
		{
			if (menuMap.ContainsElementIdentifier(stickAems[i].elementIdentifierId))
			{
				for (int n = 0; n < menuAems.Count; n++)
				{
					if (stickAems[i].elementIdentifierId == menuAems[n].elementIdentifierId)
					{
						removeIDs.Add(menuAems[n].id);
					}
				}
			}
		}
		for (int i = 0; i < removeIDs.Count; i++)
		{
			menuMap.DeleteElementMap(removeIDs[i]);
		}

		if(removeIDs.Count > 0)
		{
			return true;
		}
		
		return false;
	}
}
