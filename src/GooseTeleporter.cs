/*
 * Cheat teleport for the goose, driven by calling Update every frame. Once it is primed, or when
 * the settings do not require priming, teleportUp and teleportDown cycle forward or back through
 * the teleport points. currentPoint stores the index that Cycle returns, and presses made while
 * time is paused (timeScale 0) are ignored.
 */
using UnityEngine;

public class GooseTeleporter
{
	Goose goose;
	int currentPoint;
	bool primedToTeleport;
	public GooseTeleporter(Goose goose)
	{
		this.goose = goose;
		SetClosest();
	}
	public void SetClosest()
	{
	}

	public void Update()
	{
		// Holding teleportUp and DebugSwitch while double-pressing teleportDown arms teleporting until
		// the teleporter is discarded.
		if (GameSettings.currentSettings.allowCheats && goose.player.GetButton(RewiredConsts.Action.teleportUp) && goose.player.GetButton(RewiredConsts.Action.DebugSwitch) && goose.player.GetButtonDoublePressDown(RewiredConsts.Action.teleportDown))
		{
			primedToTeleport = true;
		}
		if (!GameSettings.currentSettings.teleportMustBePrimed || primedToTeleport)
		{
			if (GameSettings.currentSettings.allowCheats && Time.timeScale != 0 && goose.player.GetButtonDown(RewiredConsts.Action.teleportUp))
			{
				TeleportPoint.Cycle(goose, currentPoint, out currentPoint, 1);
			}
			if (GameSettings.currentSettings.allowCheats && Time.timeScale != 0 && goose.player.GetButtonDown(RewiredConsts.Action.teleportDown))
			{
				TeleportPoint.Cycle(goose, currentPoint, out currentPoint, -1);
			}
		}
	}
}
