/*
 * Passes when another switch's current state matches specificState under
 * PeckSwitch.DoesSpecificStateMatch, or when it does not match if mustNotBeSpecificState is set.
 */
using UnityEngine;

public class SwitchConditionOtherSwitch : MonoBehaviour, ISwitchCondition
{
    public SwitchReference switchReference;
    public int specificState;

    [Header( "inverse?" )]
    public bool mustNotBeSpecificState;
    void Start()
    {
        switchReference.Initialize();
    }

    public bool IsConditionMet( SwitchUser switchUser )
    {
        bool isMatch = PeckSwitch.DoesSpecificStateMatch( specificState, switchReference.peckSwitch.switchSystem.currentState );

        if ( mustNotBeSpecificState )
            return !isMatch;
        else
            return isMatch;
    }
}
