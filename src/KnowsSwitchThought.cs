/*
 * Serializable snapshot of a KnowsSwitch: its switch, its bad-state flag and the unavailable value
 * computed at construction time.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct KnowsSwitchThought
{
    public KnowsSwitch knowsSwitch;
    public PeckSwitch peckSwitch;
    public bool isInBadState;
    public bool unavailable;

    public KnowsSwitchThought (KnowsSwitch knowsSwitch)
    {
        this.knowsSwitch = knowsSwitch;
        this.peckSwitch = knowsSwitch.peckSwitch;
        this.isInBadState = knowsSwitch.isInBadState;
        unavailable = knowsSwitch.unavailable;
    }

  
    
}
