/*
 * Creates a Steam-backed achievement system on Start, stores it in a static field, and runs its
 * Update every frame.
 */
using UnityEngine;
using Steamworks;
using Steamworks.Data;

public class AchievementManager : MonoBehaviour
{
    public static IAchievementSystem achievementSystem;

    private void Start()
    {
        achievementSystem = new SteamAchievementSystem();
        achievementSystem.Initialize();
    }

    private void Update()
    {
        achievementSystem.Update();
    }
}
