/// <summary>
/// Contract for initializing, unlocking Achievement values and periodic updating.
/// </summary>
public interface IAchievementSystem
{
    void Initialize();
    void UnlockAchievement(Achievement ach);
    void Update();
}
