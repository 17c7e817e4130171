/*
 * On a matching state, marks the coward-hide state of the switch user's brain as no longer
 * desired.
 */
using UnityEngine;


public class UnscareSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public int specificState = -1;
    
    public void SetState(int stateNumber, SwitchUser switchUser)
    {
        if (PeckSwitch.DoesSpecificStateMatch(specificState, stateNumber))
        {
            switchUser.brain.brainStates.cowardHideState.isDesired = false;
        }
    }
}
