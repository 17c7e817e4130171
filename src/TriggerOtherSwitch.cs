/*
 * Lets one switch drive another. On a matching state it pecks the target normally, or asks it for
 * the next or previous state clamped to the target's range.
 */
using UnityEngine;


public class TriggerOtherSwitch : MonoBehaviour, ISwitchEffect
{
    public SwitchReference switchReference;
    public bool logVerbose;
    public OverrideMode targetSwitchUseType;
    public int specificState = -1;

    void Start()
    {
        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(this + " is missing a target switch", this);
        }
    }

    public void SetState(int i, SwitchUser user)
    {
        // A negative specificState matches every state.
        if (specificState < 0 || specificState == i)
        {
            if (logVerbose)
            {
                Debug.Log(this + " pecking switch: " + switchReference.peckSwitch);
            }

            PeckSwitch targetSwitch = switchReference.peckSwitch;
            if (targetSwitchUseType == OverrideMode.normal)
            {
                targetSwitch.Peck(user);
            }
            else if (targetSwitchUseType == OverrideMode.increment)
            {
                // Clamping stops at the ends instead of wrapping. For example, with 3 target
                // states, increment from state 2 gives 2 and decrement from state 0 gives 0.
                int incStage = Mathf.Clamp(targetSwitch.switchSystem.currentState + 1, 0, targetSwitch.switchSystem.states.Length-1);
                targetSwitch.Peck(user, incStage);
            }
            else if (targetSwitchUseType == OverrideMode.decrement)
            {
                int decStage = Mathf.Clamp(targetSwitch.switchSystem.currentState - 1, 0, targetSwitch.switchSystem.states.Length-1);
                targetSwitch.Peck(user, decStage);
            }
        }
    }
    
    public enum OverrideMode
    {
        normal,
        increment,
        decrement,
    }
}
