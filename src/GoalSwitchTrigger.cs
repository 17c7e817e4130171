/*
 * Pecks the referenced switch with no user whenever GoalManager awards a goal whose name exactly
 * equals goalName.
 */
using UnityEngine;
using UnityEngine.Events;


public class GoalSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchToTrigger;
    public string goalName;

    void Start()
    {
        GoalManager.instance.onAward += OnAward;
        switchToTrigger.Initialize();
    }


    private void OnAward(Goal goal)
    {
        if (goal.goalInfo.goalName == goalName)
        {
            switchToTrigger.peckSwitch.Peck(null);
        }
    }
}
