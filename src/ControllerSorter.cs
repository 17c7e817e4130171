/*
 * Keeps the control state for two players, indexes 0 and 1, and relays controller changes between
 * Rewired and the interface. ControllerManager passes each last-active controller to
 * TakeNoteOfControllerUsed, which finds the owning Rewired player and hands the controller to that
 * player's PlayerControlDetails. Those details then call the Refresh methods, which fire the
 * static actions that listeners subscribe to. Initialize has to run once Rewired is ready before
 * the details hold a player.
 */
using System;
using UnityEngine;
using Rewired;

public static class ControllerSorter
{
	public static PlayerControlDetails[] playerControlDetails = new PlayerControlDetails[]{
		new PlayerControlDetails(0),
		new PlayerControlDetails(1)
	};

	/// <summary>
	/// Chooses the details whose glyphs drive diagrams: the current menu player's, or player 0 when
	/// no menu player is set.
	/// </summary>
	public static PlayerControlDetails bestControllerForDiagram
	{
		get
		{
			int id = 0;

			if (UIInputManager.currentMenuPlayer != null)
			{
				id = UIInputManager.currentMenuPlayer.id;
			}
			return playerControlDetails[id];
		}
	}

	public static bool logVerbose = false;


	public static void TakeNoteOfControllerUsed(Controller controller)
	{
		if (controller == null)
		{
			return;
		}

		Player player = GetPlayerForController(controller);

		if (player != null)
		{
			// Every valid last-active change reaches SetActiveController.
			playerControlDetails[player.id].SetActiveController(controller);

			if (logVerbose != false)
			{
				Debug.Log("SORTER: taking note of a controller" + controller + " glyph type is " + playerControlDetails[player.id].glyphType);
			}
		}
	}

	/// <summary>
	/// Scans Rewired players in id order and returns the first one that holds the controller, or
	/// null after logging a warning.
	/// </summary>
	public static Player GetPlayerForController(Controller controller)
	{
		for (int i = 0; i < ReInput.players.playerCount; ++i)
		{
			Player player = ReInput.players.GetPlayer(i);

			if (player.controllers.ContainsController(controller))
			{
				return player;
			}
		}

		Debug.LogWarning("could not find player for controller");
		return null;
	}

	// ------- Events

	public static Action onRefreshGlyphs;
	/// <summary>
	/// Each action stays null until something subscribes, so each Refresh method checks it before
	/// invoking.
	/// </summary>
	public static Action onRefreshDiagrams;
	public static Action onRefreshMouseToggleables;
	public static Action onRefreshJoystick;

	public static void RefreshGlyphs()
	{
		if (logVerbose)
		{
			Debug.Log("CONTROLLER SORTER: refreshing glyphs");
		}

		if (onRefreshGlyphs != null)
		{
			onRefreshGlyphs();
		}
	}

	public static void RefreshDiagrams()
	{
		if (logVerbose)
		{
			Debug.Log("CONTROLLER SORTER: refreshing diagrams");
		}

		if (onRefreshDiagrams != null)
		{
			onRefreshDiagrams();
		}
	}

	public static void RefreshMouseToggleables()
	{
		if (logVerbose)
		{
			Debug.Log("CONTROLLER SORTER: refreshing mouse toggleables");
		}

		if (onRefreshMouseToggleables != null)
		{
			onRefreshMouseToggleables();
		}
	}

	public static void RefreshJoystick()
	{
		if (logVerbose)
		{
			Debug.Log("CONTROLLER SORTER: refreshing mouse toggleables");
		}

		if (onRefreshJoystick != null)
		{
			onRefreshJoystick();
		}
	}

	/// <summary>
	/// When Rewired is not ready, this subscribes itself to run on InitializedEvent instead.
	/// PlayerControlDetails.Initialize skips details that already have a player, so their
	/// controller event hooks are added only once.
	/// </summary>
	public static void Initialize()
	{
		if (ReInput.isReady)
		{
			foreach (var playerControlDetail in playerControlDetails)
			{
				playerControlDetail.Initialize();
			}
		}
		else
		{
			ReInput.InitializedEvent += Initialize;
		}
	}

	/// <summary>
	/// Outside multiplayer, unless inactive players are included, only player 0 counts; otherwise
	/// both players are checked. For example, in multiplayer with player 0 on KeyboardMouse and
	/// player 1 on a gamepad, this returns true for KeyboardMouse while AreAllPlayersUsing returns
	/// false.
	/// </summary>
	public static bool AreAnyPlayersUsing(ControllerText.ControllerGlyphType glyphType, bool includeInactivePlayers = false)
	{

		if (BaseMultiplayerManager.isMultiplayer == false && includeInactivePlayers == false)
		{
			// if the game is on then just send the first player, otherwise send any player using any device
			return playerControlDetails[0].glyphType == glyphType;
		}

		foreach (var detail in playerControlDetails)
		{
			if (detail.glyphType == glyphType)
			{
				return true;
			}
		}

		return false;
	}

	public static bool AreAllPlayersUsing(ControllerText.ControllerGlyphType glyphType, bool includeInactivePlayers = false)
	{

		if (BaseMultiplayerManager.isMultiplayer == false && includeInactivePlayers == false)
		{
			// if the game is on then just send the first player, otherwise send any player using any device
			return playerControlDetails[0].glyphType == glyphType;
		}


		foreach (var detail in playerControlDetails)
		{
			if (detail.glyphType != glyphType)
			{
				return false;
			}
		}

		return true;
	}
}
