/*
 * Sets or clears the blinded sense on the switch user's brain when the state equals blindState or
 * unblindState; other states change nothing.
 */
using UnityEngine;

public class BlindingSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public int blindState;
    public int unblindState;

    public void SetState( int stateNumber, SwitchUser switchUser )
    {
        if ( stateNumber == blindState )
        {
            switchUser.brain.senses.blinded = true;
        }
        else if ( stateNumber == unblindState )
        {
            switchUser.brain.senses.blinded = false;
        }


    }
}
