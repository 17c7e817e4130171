/*
 * Steam implementation of the achievement interface; unlocking and callback pumping both do
 * nothing unless Steam is active.
 */
using UnityEngine;
using Steamworks;
using Steamworks.Data;

public class SteamAchievementSystem : IAchievementSystem
{
    public void Initialize()
    {
    }

    public void UnlockAchievement(Achievement ach)
    {
        if (SteamManager.steamIsActive)
        {
            // The enum member's name is used as the Steam achievement API name.
            new Steamworks.Data.Achievement(ach.ToString()).Trigger();
        }
    }

    public void Update()
    {
        if (SteamManager.steamIsActive)
        {
            SteamClient.RunCallbacks();
        }
    }
}
