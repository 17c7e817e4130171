/*
 * Ties a reaction, identified by intName, to two switches. A matching OnUseSwitch call pecks the
 * onEvent switch and marks the pair active, and OnReactionEnd then pecks onLeaveClip once and
 * resets.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class ReactionSwitch
{
    public int intName;
    public SwitchReference onEvent;
    public SwitchReference onLeaveClip;

    private bool active;
    
    public void Initialize()
    {
        onEvent.Initialize();
        onLeaveClip.Initialize();
    }


    public void OnUseSwitch(int intName, Brain brain)
    {

        // Calls for any other reaction number are ignored.
        if (intName == this.intName)
        {

            onEvent.peckSwitch.Peck(brain.body.switchUser, -1);
            active = true;
        }


    }

    public void OnReactionEnd(Brain brain)
    {
        if (active)
        {
            // With no switch on onLeaveClip, active stays set.
            if (onLeaveClip.peckSwitch)
            {
                onLeaveClip.peckSwitch.Peck(brain.body.switchUser, -1);
                active = false;
            }
        }
    }
}
