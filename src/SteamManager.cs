/*
 * Starts and stops the Steamworks client. steamIsActive becomes true only after SteamClient.Init
 * returns without throwing, and false after a failed Init or after Close.
 */
using System;
using Steamworks;
using UnityEngine;
public static class SteamManager {
    public static bool steamIsActive;

    // Set to the game's Steam app id
    private const uint SteamAppId = 0;

    public static void Initialize()
    {
        try
        {
            SteamClient.Init(SteamAppId, true);
        }
        catch (Exception)
        {
            Debug.Log("could not connect to steam");
            steamIsActive = false;
            return;
        }
        Debug.Log("connected to steam as user " + SteamClient.Name);
        steamIsActive = true;
    }

    public static void Close()
    {
        // Shutdown is called even if Initialize failed.
        SteamClient.Shutdown();
        steamIsActive = false;
    }
}
