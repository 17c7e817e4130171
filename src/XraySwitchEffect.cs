/*
 * Marks the referenced prop's x-ray as blocked or not blocked by switch effects, indexed by state
 * through blockedStates. The prop reference is resolved lazily on the first state call. The
 * initial state is applied only when more than one entry exists.
 */
using UnityEngine;


public class XraySwitchEffect : MonoBehaviour, ISwitchEffect, ISwitchInitialEffect
{
    public bool[] blockedStates;
    public PropReference propReference;
    bool initialized;

    public void Initalize()
    {
        propReference.Initialize();
        initialized = true;
    }
    
    public void SetState(int stateNumber, SwitchUser switchUser)
    {
        if (!initialized)
        {
            Initalize();
        }
        
        if (blockedStates.Length - 1 < stateNumber)
        {
            Debug.LogWarning(this + " hasn't got enough blockedStates to go to state: " + stateNumber, this);
            return;
        }

        propReference.prop.propXray.isBlockedBySwitchEffects = blockedStates[stateNumber];
    }

    public void SetInitialState(int stateNumber, SwitchUser user)
    {
        if (blockedStates.Length > 1)
        {
            SetState(stateNumber, user);
        }
    }
}
