/*
 * An achievement system whose methods all do nothing.
 */
using UnityEngine;

public class StubAchievementSystem : IAchievementSystem
{
    public void Initialize()
    {
    }

    public void UnlockAchievement(Achievement ach)
    {
    }

    public void Update()
    {
    }
}
