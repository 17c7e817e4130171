/*
 * Merges all local players' zoom buttons into one camera zoom preference each frame. Toggle-mode
 * players flip a persistent base preference when they press a button. Hold-mode players give a
 * temporary preference that is combined with that base. Initialize must run first to fetch the
 * Rewired player list, which Update indexes by player number up to the preferred player count.
 */
using System;
using System.Collections.Generic;
using Rewired;

[Serializable]
public class CameraButtons
{
	private IList<Player> players;

	public CameraZoomPreference baseFromToggle;

	public CameraZoomPreference cameraZoomPreference;

	public bool blocksPropXray;

	public void Initialize()
	{
		players = ReInput.players.GetPlayers();
		cameraZoomPreference = CameraZoomPreference.Default;
		baseFromToggle = CameraZoomPreference.Default;
	}

	public void Update(bool forceNoZoom = false)
	{
		if (forceNoZoom)
		{
			this.cameraZoomPreference = CameraZoomPreference.Default;
		}
		bool holdZoomOut = false;
		bool holdZoomIn = false;
		bool toggleZoomOut = false;
		bool toggleZoomIn = false;
		bool noTogglePlayers = true;
		// Set again only when a held zoom-out is applied below.
		blocksPropXray = false;
		for (int i = 0; i < BaseMultiplayerManager.instance.preferredPlayerCount; i++)
		{
			if (SettingsWardrobe.GetPerPlayerSetting(i).ZoomIsToggle)
			{
				noTogglePlayers = false;
				// Toggle players act on the press frame. The Camera button steps toward zoomed out,
				// the ZoomIn button toward zoomed in.
				if (players[i].GetButtonDown(RewiredConsts.Action.Camera))
				{
					toggleZoomOut = true;
				}
				if (players[i].GetButtonDown(RewiredConsts.Action.ZoomIn))
				{
					toggleZoomIn = true;
				}
			}
			else
			{
				// Hold players act while the button is held: Camera for out, ZoomIn for in.
				if (players[i].GetButton(RewiredConsts.Action.Camera))
				{
					holdZoomOut = true;
				}
				if (players[i].GetButton(RewiredConsts.Action.ZoomIn))
				{
					holdZoomIn = true;
				}
			}
		}
		// ZoomIn wins when both toggle buttons are pressed in the same frame. From Default a press
		// moves one step. From either zoomed state any press returns to Default, so pressing
		// Camera while zoomed in gives Default, not zoomed out.
		if (toggleZoomIn)
		{
			if (baseFromToggle == CameraZoomPreference.Default)
			{
				baseFromToggle = CameraZoomPreference.ZoomedIn;
			}
			else if (baseFromToggle == CameraZoomPreference.ZoomedIn)
			{
				baseFromToggle = CameraZoomPreference.Default;
			}
			else if (baseFromToggle == CameraZoomPreference.ZoomedOut)
			{
				baseFromToggle = CameraZoomPreference.Default;
			}
		}
		else if (toggleZoomOut)
		{
			if (baseFromToggle == CameraZoomPreference.Default)
			{
				baseFromToggle = CameraZoomPreference.ZoomedOut;
			}
			else if (baseFromToggle == CameraZoomPreference.ZoomedIn)
			{
				baseFromToggle = CameraZoomPreference.Default;
			}
			else if (baseFromToggle == CameraZoomPreference.ZoomedOut)
			{
				baseFromToggle = CameraZoomPreference.Default;
			}
		}
		// With no toggle-mode players the base is cleared, so an earlier toggle does not persist
		// once every player uses hold mode.
		if (noTogglePlayers)
		{
			baseFromToggle = CameraZoomPreference.Default;
		}
		CameraZoomPreference holdPreference = CameraZoomPreference.Default;
		// Conflicting holds cancel: holding both or neither leaves the hold preference at Default.
		if (holdZoomOut != holdZoomIn)
		{
			if (holdZoomIn)
			{
				holdPreference = CameraZoomPreference.ZoomedIn;
			}
			else if (holdZoomOut)
			{
				holdPreference = CameraZoomPreference.ZoomedOut;
			}
		}
		if (holdPreference == CameraZoomPreference.Default)
		{
			this.cameraZoomPreference = baseFromToggle;
			return;
		}
		// A hold opposite to the toggled base cancels to Default. For example, base ZoomedIn with
		// held zoom-out gives Default, while base Default or ZoomedOut with held zoom-out gives
		// ZoomedOut and blocks prop x-ray.
		if (holdPreference == CameraZoomPreference.ZoomedOut)
		{
			if (baseFromToggle == CameraZoomPreference.ZoomedIn)
			{
				this.cameraZoomPreference = CameraZoomPreference.Default;
				return;
			}
			this.cameraZoomPreference = CameraZoomPreference.ZoomedOut;
			blocksPropXray = true;
		}
		else
		{
			if (holdPreference != CameraZoomPreference.ZoomedIn)
			{
				return;
			}
			if (baseFromToggle == CameraZoomPreference.ZoomedOut)
			{
				this.cameraZoomPreference = CameraZoomPreference.Default;
				return;
			}
			this.cameraZoomPreference = CameraZoomPreference.ZoomedIn;
		}
	}
}
