using UnityEngine;
using Rewired;

/// <summary>
/// A struct holding an array reference: copies share the same per-player times, so a blacklist set
/// on a copy shows in the original.
/// </summary>
public struct InputBlacklist
{
	public InputBlacklist(int playerCount, float defaultDuration)
	{
		blacklistTimesPerPlayer = new float[playerCount];
		this.defaultDuration = defaultDuration;
	}

	private float[] blacklistTimesPerPlayer;

	public float defaultDuration;

	public void SetBlacklist(int playerId, float duration = -1)
	{
		// Any negative duration, including the default -1, means defaultDuration; zero is kept and
		// blacklists nothing.
		if (duration < 0)
		{
			duration = defaultDuration;
		}

		// Max keeps the later expiry, so a shorter call never shortens a running blacklist. At
		// time 10 with 2 already set to expire at 15, SetBlacklist(id, 2) leaves 15.
		blacklistTimesPerPlayer[playerId] = Mathf.Max(blacklistTimesPerPlayer[playerId], Time.unscaledTime + duration);
	}

	public void SetBlacklistForOthers(int playerId, float duration = -1)
	{
		for (int i = 0; i < blacklistTimesPerPlayer.Length; ++i)
		{
			if (i != playerId)
			{
				SetBlacklist(i, duration);
			}
		}
	}

	public bool IsBlacklisted(int player)
	{
		// Unscaled time keeps the blacklist running while the game is paused or slowed.
		return Time.unscaledTime < blacklistTimesPerPlayer[player];
	}
}

public class PlayerControlDetails
{
	public Controller activeController;
	public Controller activeJoystick;
	public ControllerText.ControllerGlyphType glyphType;
	public int playerId;
	public Player player;

	public PlayerControlDetails(int playerId)
	{
		this.playerId = playerId;
	}

	public void Initialize()
	{
		// Guards against subscribing the Rewired events twice when Initialize runs again.
		if (player == null)
		{
			player = ReInput.players.GetPlayer(playerId);

			player.controllers.ControllerAddedEvent += OnControllerAdded;
			player.controllers.ControllerRemovedEvent += OnControllerRemoved;

			ActiveRefresh();
		}
	}

	public bool hasJoystick { get { return activeJoystick != null; } }

	private bool ControllerExistsIsMineAndIsConnected(Controller controller)
	{
		return controller != null && player.controllers.ContainsController(controller) && controller.isConnected;
	}

	public void ActiveRefresh()
	{
		// if we dont have an active joystick or an active came controller then we need to refresh the active controller
		bool needsActiveRefresh = false;

		// A controller that was removed from this player or disconnected is dropped, so a fresh
		// best controller is chosen.
		if (!ControllerExistsIsMineAndIsConnected(activeController))
		{
			activeController = null;
			needsActiveRefresh = true;
		}

		if (!ControllerExistsIsMineAndIsConnected(activeJoystick))
		{
			activeJoystick = null;
			needsActiveRefresh = true;
		}

		if (needsActiveRefresh)
		{
			Controller bestController = null;

			foreach (var controller in player.controllers.Controllers)
			{
				if (ControllerManager.IsValidControllerType(controller))
				{
					// The first valid controller wins unless a later one is a joystick replacing a
					// non-joystick, so any joystick beats mouse and keyboard.
					if (bestController == null || ((bestController.type != ControllerType.Joystick) && controller.type == ControllerType.Joystick))
					{
						bestController = controller;
					}
				}
			}

			// With no controller, SetActiveController returns early and fires no events, so the
			// refreshes are sent here instead.
			if (bestController == null)
			{
				// this should force all gui elements to look like there are no controllers
				ControllerSorter.RefreshDiagrams();
				ControllerSorter.RefreshGlyphs();
				ControllerSorter.RefreshJoystick();
			}

			SetActiveController(bestController);
		}
	}


	private bool AreBothMouseOrKeyboard(Controller controllerA, Controller controllerB)
	{
		if (controllerA == null || controllerB == null)
		{
			return false;
		}

		var aIsMouseOrKeyboard = controllerA.type == ControllerType.Mouse || controllerA.type == ControllerType.Keyboard;
		var bIsMouseOrKeyboard = controllerB.type == ControllerType.Mouse || controllerB.type == ControllerType.Keyboard;

		return aIsMouseOrKeyboard && bIsMouseOrKeyboard;
	}


	// Set the active controller
	public void SetActiveController(Controller controller)
	{
		if (controller == null)
		{
			return;
		}

		// Switching between mouse and keyboard keeps the active controller, since both use the
		// same glyphs.
		if (AreBothMouseOrKeyboard(activeController, controller))
		{
			return;
		}

		if (this.activeController != controller)
		{
			this.activeController = controller;

			var oldGlyphType = this.glyphType;

			this.glyphType = ControllerText.GetControllerGlyphType(controller);

			if (ControllerSorter.logVerbose)
			{
				Debug.Log("PLAYER CONTROL DETAILS: there has been a change in the active controller for player " + this.playerId + " time to refresh to - " + this.activeController + " " + this.glyphType);
			}

			ControllerSorter.RefreshGlyphs();
			// Diagrams only refresh for the player whose controller the on-screen diagram shows.
			if (ControllerSorter.bestControllerForDiagram == this)
			{
				ControllerSorter.RefreshDiagrams();
			}

			if (oldGlyphType != this.glyphType)
			{
				// Mouse toggleables only change when moving into or out of keyboard and mouse.
				if (oldGlyphType == ControllerText.ControllerGlyphType.KeyboardMouse || this.glyphType == ControllerText.ControllerGlyphType.KeyboardMouse)
				{
					ControllerSorter.RefreshMouseToggleables();
				}
			}

			if (controller.type == ControllerType.Joystick && controller != this.activeJoystick)
			{
				this.activeJoystick = controller;
				ControllerSorter.RefreshJoystick();
			}
		}
	}

	// --------------- Events

	void OnControllerAdded(ControllerAssignmentChangedEventArgs args)
	{
		// if it's me and the other player doesnt have any joysticks send the other gamepad if multiplayer
		if (playerId == 0 && ShouldIDonate(args.controller, ControllerSorter.playerControlDetails[1]))
		{
			// Handing the pad to player 1 fires that player's ControllerAddedEvent, which loads
			// the mappings there; this player does not.
			var playerToDonateTo = ControllerSorter.playerControlDetails[1];
			playerToDonateTo.player.controllers.AddController(args.controller, true);
			return;
		}

		// add the mappings
		ControllerManager.LoadOrCopyMapping(args.controller, this.player);

		// check if the controller needs swapping
		SwapMoveStickSetting.PerformControllerAssigned(args.controller, player);

		// force a refresh in case this controller is better than the other one
		ActiveRefresh();
	}

	void OnControllerRemoved(ControllerAssignmentChangedEventArgs args)
	{
		// force a refresh in case this provides a better controller
		ActiveRefresh();
	}

	// logic for passing on your gamepad to someone else
	bool ShouldIDonate(Controller controller, PlayerControlDetails other)
	{
		// the gamepad belongs to player 0 in the game, but player 1 has no gamepad, and player 1 exists
		if (BaseManager.gameWorldActive && BaseMultiplayerManager.isMultiplayer && controller.type == ControllerType.Joystick && this.player.controllers.joystickCount > 1 && other.player.controllers.joystickCount == 0)
		{
			return true;
		}


		// the gamepad belongs to player 0 in the game, but player 1 has no gamepad, and player 1 has mouse keyboard but not a gamepad. Not sure if this will actually ever be true on pc/switch

		if (BaseManager.gameWorldActive && BaseMultiplayerManager.isMultiplayer && controller.type == ControllerType.Joystick && this.player.controllers.hasKeyboard && other.player.controllers.joystickCount == 0)
		{
			return true;
		}

		return false;
	}
}
