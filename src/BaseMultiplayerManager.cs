/*
 * A serializable holder of the preferred player count, reached through BaseManager, with helpers
 * that move controllers between Rewired players. Dropping the count to one gives every other
 * player's controllers to player 1. JumpToMainScene can force two players and hand a joystick to
 * player 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

[Serializable]
public class BaseMultiplayerManager
{
    private int _preferredPlayerCount;
    public static BaseMultiplayerManager instance
    {
        get
        {
            return BaseManager.instance.baseMultiplayerManager;
        }
    }

    public int preferredPlayerCount
    {
        get
        {
            return _preferredPlayerCount;
        }
        set
        {
            // Zero marks the unset state, so the first assignment just stores the value. This
            // means Inititialize setting 1 does not trigger controller reassignment.
            if (_preferredPlayerCount == 0)
            {
                // this is the first time this is using set
                _preferredPlayerCount = value;
                return;
            }
            if (_preferredPlayerCount != value)
            {
                _preferredPlayerCount = value;

                // Only a change down to exactly one player gathers controllers; changes between
                // other counts just store the value.
                if (_preferredPlayerCount == 1)
                    ReturnAllFloatingControllersToPlayer1();
            }
        }
    }

    public static bool isMultiplayer
    {
        get
        {
            return instance.preferredPlayerCount > 1;
        }
    }

    public static Player playerWhoPressedQuit;
    public static Player playerWhoHonkedToStart;

    public const int PLAYER1ID = 0;

    public void Inititialize()
    {
        preferredPlayerCount = 1;
    }

    public static void ReturnFloatingControllersToPlayer1(Player player)
    {
        Player player1 = ReInput.players.GetPlayer(PLAYER1ID);
        // Player 1 is skipped. Passing true to AddController removes each controller from its
        // current player as it moves.
        if (player.id != PLAYER1ID)
        {
            foreach (Controller con in player.controllers.Controllers)
            {
                player1.controllers.AddController(con, true);
            }
        }
    }

    public static void ReturnAllFloatingControllersToPlayer1()
    {
        IList<Player> players = ReInput.players.GetPlayers(false);
        for (int i = 0; i < players.Count; i++)
        {
            ReturnFloatingControllersToPlayer1(players[i]);
        }
    }

    public static void JumpToMainScene()
    {
        if (GameSettings.currentSettings.defaultToMultiplayer)
        {
            instance.preferredPlayerCount = 2;
            Controller joycon = null;

            // If several joysticks exist, the last one enumerated is the one given to player 2.
            foreach (Controller con in ReInput.controllers.Controllers)
            {
                if (con.type == ControllerType.Joystick)
                    joycon = con;
            }
            if (joycon != null)
                ReInput.players.GetPlayer(1).controllers.AddController(joycon, true);
        }
    }
}
