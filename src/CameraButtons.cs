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
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		bool flag5 = true;
		blocksPropXray = false;
		// Indexes players by slot, so Rewired's player list must hold at least
		// preferredPlayerCount entries.
		for (int i = 0; i < BaseMultiplayerManager.instance.preferredPlayerCount; i++)
		{
			if (SettingsWardrobe.GetPerPlayerSetting(i).ZoomIsToggle)
			{
				flag5 = false;
				// Toggle players act on the press frame. Button 7 sets flag3, which steps toward
				// zoomed out; button 22 sets flag4, which steps toward zoomed in.
				if (players[i].GetButtonDown(RewiredConsts.Action.Camera))
				{
					flag3 = true;
				}
				if (players[i].GetButtonDown(RewiredConsts.Action.ZoomIn))
				{
					flag4 = true;
				}
			}
			else
			{
				// Hold players act while the button is held: 7 for out, 22 for in.
				if (players[i].GetButton(RewiredConsts.Action.Camera))
				{
					flag = true;
				}
				if (players[i].GetButton(RewiredConsts.Action.ZoomIn))
				{
					flag2 = true;
				}
			}
		}
		// When both toggle buttons are pressed, zoom in wins. Any toggle from a non-default state
		// returns to Default.
		if (flag4)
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
		else if (flag3)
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
		// With no toggle players left, the toggle state is dropped.
		if (flag5)
		{
			baseFromToggle = CameraZoomPreference.Default;
		}
		CameraZoomPreference cameraZoomPreference = CameraZoomPreference.Default;
		// Opposing holds from different players cancel out to Default.
		if (flag != flag2)
		{
			if (flag2)
			{
				cameraZoomPreference = CameraZoomPreference.ZoomedIn;
			}
			else if (flag)
			{
				cameraZoomPreference = CameraZoomPreference.ZoomedOut;
			}
		}
		if (cameraZoomPreference == CameraZoomPreference.Default)
		{
			this.cameraZoomPreference = baseFromToggle;
			return;
		}
		// A hold opposite to the toggled state cancels back to Default. Only a zoomed-out hold
		// blocks prop x-ray.
		if (cameraZoomPreference == CameraZoomPreference.ZoomedOut)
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
			if (cameraZoomPreference != CameraZoomPreference.ZoomedIn)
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
