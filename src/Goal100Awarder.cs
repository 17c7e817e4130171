/*
 * Fires the "award-goal100" switch event, which the goal100 Goal listens for.
 */
using System;

[Serializable]
public class Goal100Awarder
{
    public const string eventName = "award-goal100";
    
    int totalNumberOfGoals
    {
        get
        {
            return GoalNames.data.Length;
        }
    }

    public void Initialize()
    {
        GoalManager.instance.onAward += OnAnyGoalAwarded;
    }

    void OnAnyGoalAwarded(Goal newGoal)
    {
        // With 52 entries in GoalNames.data, this fires at the 51st award.
        if(GoalManager.instance.NumberAwardedInAnyArea() == totalNumberOfGoals - 1)
        {
            SwitchEventManager.TriggerEvent(eventName);
        }
    }
}
