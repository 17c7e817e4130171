using System.Collections.Generic;
using System.Linq;
using Rewired;
using System;

#if UNITY_STANDALONE_WIN
using Steamworks;
#endif

using UnityEngine;
using UnityEngine.SceneManagement;

public class ControllerManager : MonoBehaviour
{
	public enum ControlModeType
	{
		GAMEPLAY,
		UI,
		REBIND
	}

	public static ControllerManager Instance { get; private set; }

	public static bool IsInitialized { get; private set; } = false;

	public static Action ControllerManagerInitialisedEvent;

	public static readonly System.Guid XBOX_360_CONTROLLER_GUID = new ("d74a350e-fe8b-4e9e-bbcd-efff16d34115");
	public static readonly System.Guid XBOX_ONE_CONTROLLER_GUID = new ("19002688-7406-4f4a-8340-8d25335406c8");
	public static readonly System.Guid DS4_CONTROLLER_GUID = new ("cd9718bf-a87a-44bc-8716-60a0def28a9f");
	public static readonly System.Guid SWITCH_JOYCON_L_GUID = new ("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04");
	public static readonly System.Guid SWITCH_JOYCON_R_GUID = new ("605dc720-1b38-473d-a459-67d5857aa6ea");
	public static readonly System.Guid SWITCH_JOYCON_DUAL_GUID = new ("521b808c-0248-4526-bc10-f1d16ee76bf1");
	public static readonly System.Guid SWITCH_JOYCON_CONSOLE_GUID = new ("1fbdd13b-0795-4173-8a95-a2a75de9d204");
	public static readonly System.Guid SWITCH_PRO_CONTROLLER_GUID = new ("7bf3154b-9db8-4d52-950f-cd0eed8a5819");
	public static readonly System.Guid STEAM_CONTROLLER_GUID = new ("2694f4b9-9d84-4f55-9ee8-78fbba744b7d");

	private static ControlModeType controlMode;

	private static IList<Player> players;

	public static InputBehavior UIBehaviour { get; private set; }
	public static InputBehavior DefaultBehaviour { get; private set; }

	// constants for behaviour id
	private const int INPUT_BEHAVIOUR_DEFAULT = 0;
	private const int INPUT_BEHAVIOUR_UI = 1;

	// constants for map category and layout ids
	private const int MAP_CATEGORY_DEFAULT = 0;
	private const int MAP_CATEGORY_UI = 3;
	private const int MAP_CATEGORY_UI_CONFIRM_CANCEL = 4;
	private const int MAP_CATEGORY_UI_CONFIRM_CANCEL_SWAPPED = 5;
	private const int MAP_CATEGORY_UI_ENTER_EXIT = 8;
	private const int MAP_CATEGORY_UI_MOVEMENT = 9;
	private const int MAP_CATEGORY_UI_DIRPAD = 10;
	private const int MAP_LAYOUT_GAMEPAD = 0;

	public void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	public void Start()
	{
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		ReInput.controllers.AddLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);
		ReInput.PreShutDownEvent += OnRewiredPreShutdown;

		if (ReInput.isReady)
		{
			Initialise();
		}
		else
		{
			ReInput.InitializedEvent += Initialise;
		}
	}

	void Initialise()
	{
		if (IsInitialized)
		{
			return;
		}

		players = ReInput.players.GetPlayers();
		Player player = ReInput.players.GetPlayer(0);

		DefaultBehaviour = player.controllers.maps.GetInputBehavior(INPUT_BEHAVIOUR_DEFAULT);
		UIBehaviour = player.controllers.maps.GetInputBehavior(INPUT_BEHAVIOUR_UI);

		RebindDataManager.LoadAll();

		IsInitialized = true;

		ApplyCurrentMapsToAllControllers();

		if (ControllerManagerInitialisedEvent != null)
		{
			ControllerManagerInitialisedEvent();
		}

		ControllerManagerInitialisedEvent = null;
	}

	private void OnRewiredPreShutdown()
	{
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.controllers.RemoveLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);
		ReInput.PreShutDownEvent -= OnRewiredPreShutdown;
		ReInput.InitializedEvent -= Initialise;
	}

	private void OnControllerConnected(ControllerStatusChangedEventArgs args)
	{
		if (!IsValidControllerType(args.controller))
		{
			return;
		}

		ApplyCurrentMapsToAllControllers();

		if (args.controller.type == ControllerType.Joystick)
		{
			PS4LightBar.SetLightBarInitial(ReInput.controllers.GetJoystick(args.controllerId));
		}
	}

	private void OnLastActiveControllerChanged(Controller controller)
	{
		if (!IsValidControllerType(controller))
		{
			return;
		}

		ControllerSorter.TakeNoteOfControllerUsed(controller);
	}

	public static Guid GetFallbackJoystickGUID()
	{
		return XBOX_360_CONTROLLER_GUID;
	}

	public static bool IsValidControllerType(Controller controller)
	{
		return true;
	}

	// ------------- Control mode

	public static void SetModeRebind()
	{
		controlMode = ControlModeType.REBIND;

		if (!IsInitialized) { return; }

		Debug.Log("Setting controller maps to Rebind Mode");

		DisableGameplayMaps();
		DisableUIMaps();
	}

	public static void SetModeGameplay()
	{
		controlMode = ControlModeType.GAMEPLAY;

		if (!IsInitialized) { return; }

		Debug.Log("Setting controller maps to Gameplay Mode");

		// enable the default maps in all controllers
		for (int i = 0; i < players.Count; ++i)
		{
			players[i].controllers.maps.SetMapsEnabled(true, MAP_CATEGORY_DEFAULT);
			players[i].controllers.maps.SetMapsEnabled(true, MAP_CATEGORY_UI);
		}

		SetConfirmCancelMapsActive(true);

		for (int i = 0; i < players.Count; i++)
		{
			foreach (Controller c in players[i].controllers.Controllers)
			{
				if (c.type == ControllerType.Joystick)
				{
					bool useRightStick = SettingsWardrobe.UseRightStick(c as Joystick, players[i]);

					players[i].controllers.maps.SetMapsEnabled(useRightStick, c, MAP_CATEGORY_UI_DIRPAD);
					players[i].controllers.maps.SetMapsEnabled(!useRightStick, c, MAP_CATEGORY_UI_MOVEMENT);
					players[i].controllers.maps.SetMapsEnabled(useRightStick, c, MAP_CATEGORY_UI_ENTER_EXIT);
				}
			}
		}
	}

	public static void SetModeUI()
	{
		controlMode = ControlModeType.UI;

		if (!IsInitialized) { return; }

		Debug.Log("Setting controller maps to UI Mode");

		DisableGameplayMaps();

		// enable the UI map in all controllers
		for (int i = 0; i < players.Count; ++i)
		{
			players[i].controllers.maps.SetMapsEnabled(true, MAP_CATEGORY_UI);
		}

		SetConfirmCancelMapsActive(true);

		for (int i = 0; i < players.Count; i++)
		{
			foreach (Controller c in players[i].controllers.Controllers)
			{
				if (c.type == ControllerType.Joystick)
				{
					if (SettingsWardrobe.UseRightStick(c as Joystick, players[i]))
					{
						players[i].controllers.maps.SetMapsEnabled(true, c, MAP_CATEGORY_UI_ENTER_EXIT);
					}
					else
					{
						players[i].controllers.maps.SetMapsEnabled(false, c, MAP_CATEGORY_UI_ENTER_EXIT);
					}
				}
			}
		}
	}

	private static void DisableUIMaps()
	{
		SetConfirmCancelMapsActive(false);

		for (int i = 0; i < players.Count; ++i)
		{
			players[i].controllers.maps.SetMapsEnabled(false, MAP_CATEGORY_UI);
			players[i].controllers.maps.SetMapsEnabled(false, MAP_CATEGORY_UI_ENTER_EXIT);
		}
	}

	private static void DisableGameplayMaps()
	{
		for (int i = 0; i < players.Count; ++i)
		{
			players[i].controllers.maps.SetMapsEnabled(false, MAP_CATEGORY_DEFAULT);
			players[i].controllers.maps.SetMapsEnabled(false, MAP_CATEGORY_UI_MOVEMENT);
			players[i].controllers.maps.SetMapsEnabled(false, MAP_CATEGORY_UI_DIRPAD);
		}
	}

	public static void SetConfirmCancelMapsActive(bool active)
	{
		bool swapped = ShouldSwapConfirmCancel();

		for (int i = 0; i < players.Count; ++i)
		{
			players[i].controllers.maps.SetMapsEnabled(active && !swapped, ControllerType.Joystick, MAP_CATEGORY_UI_CONFIRM_CANCEL, MAP_LAYOUT_GAMEPAD);
			players[i].controllers.maps.SetMapsEnabled(active && swapped, ControllerType.Joystick, MAP_CATEGORY_UI_CONFIRM_CANCEL_SWAPPED, MAP_LAYOUT_GAMEPAD);
		}
	}

	private static bool ShouldSwapConfirmCancel()
	{
		return false;
	}

	private static void ApplyCurrentMapsToAllControllers()
	{
		switch (controlMode)
		{
			case ControlModeType.GAMEPLAY:
				SetModeGameplay();
				break;
			case ControlModeType.UI:
				SetModeUI();
				break;
			case ControlModeType.REBIND:
				SetModeRebind();
				break;
		}
	}

	// ------------ Control methods

	public static List<Controller> GetAllControllersOfSameGUID(Controller controller, bool includeSelf, Player player)
	{
		List<Controller> controllers = new List<Controller>();

		Guid GUID = ((Joystick)controller).hardwareTypeGuid;
		int joystickCount = player.controllers.joystickCount;

		for (int i = 0; i < joystickCount; i++)
		{
			Joystick joystick = player.controllers.GetController<Joystick>(i);

			if (joystick != null &&
				joystick.hardwareTypeGuid == GUID)
			{
				if (includeSelf || joystick.id != controller.id)
				{
					controllers.Add(joystick);
				}
			}
		}

		if (controllers.Count == 0)
		{
			return null;
		}

		return controllers;
	}

	/// <summary>
	/// Checks to see whether this controller uses the default mapping set
	/// </summary>
	public static bool UsesDefaultMapping(Controller controller, Player player)
	{
		if (controller.type != ControllerType.Joystick)
		{
			return true;
		}

		// if it's uses right stick then it definitely isn't the default
		if (SettingsWardrobe.UseRightStick((Joystick)controller, player))
		{
			return false;
		}

		// compare the elements in the mapping with the ones in the default map

		ControllerMap defaultJoystickMap = ReInput.mapping.GetControllerMapInstance(controller, MAP_CATEGORY_DEFAULT, MAP_LAYOUT_GAMEPAD);

		List<ActionElementMap> defaultMaps = new List<ActionElementMap>();

		defaultMaps.AddRange(defaultJoystickMap.AllMaps);

		List<ActionElementMap> copiedDefaults = new List<ActionElementMap>();

		foreach (ControllerMap map in player.controllers.maps.GetMaps(controller))
		{
			if (map.categoryId == MAP_CATEGORY_DEFAULT &&
				 map.layoutId == MAP_LAYOUT_GAMEPAD)
			{
				copiedDefaults.AddRange(map.AllMaps);
			}
		}

		// they don't contain the same number of elements so it's definitely therefore not the default mapping
		if (defaultMaps.Count != copiedDefaults.Count)
		{
			return false;
		}

		// compare each element one by one
		for (int i = 0; i < copiedDefaults.Count; ++i)
		{
			// find an equivalent element (not a match because the copied ones point to a different ControllerMap instance)
			int index = -1;
			for (int j = defaultMaps.Count - 1; j >= 0; j--)
			{
				if (Equals(copiedDefaults[i], defaultMaps[j]))
				{
					index = j;
					break;
				}
			}

			// if there isn't one return false
			if (index == -1)
			{
				return false;
			}

			// remove the element from our list of "to search" elements
			defaultMaps.RemoveAt(index);
		}

		// if there are any leftover default elements which don't have a match then it's not the same
		if (defaultMaps.Count != 0)
		{
			return false;
		}

		return true;
	}


	private static bool Equals(ActionElementMap a1, ActionElementMap a2)
	{
		if (a1.actionId == a2.actionId &&
			a1.keyCode == a2.keyCode &&
			a1.elementIdentifierId == a2.elementIdentifierId &&
			a1.axisType == a2.axisType &&
			a1.axisContribution == a2.axisContribution &&
			a1.axisRange == a2.axisRange)
		{
			return true;
		}

		return false;
	}

	public static void LoadOrCopyMapping(Controller controller, Player player)
	{
		RebindDataManager.LoadController(controller, player);
	}

	/// <summary>
	/// Copies mappings of a from joystick to another
	/// returns whether a copy actually occured (if there are custom maps)
	/// </summary>
	private static bool CopyJoystickMaps(Controller to, Controller from, Player player)
	{
		// Remove maps from new controller
		// The RemoveMapsForController function doesn't work for joysticks so need to manually specify them

		var maps = player.controllers.maps;
		var otherMaps = maps.GetMaps(from);

		if (otherMaps != null && otherMaps.Count > 0)
		{
			maps.ClearMapsForController(to.type, to.id, false);

			foreach (var otherMap in otherMaps)
			{
				maps.AddMap(to, otherMap, otherMap.enabled);
			}

			return true;
		}

		return false;
	}
}
