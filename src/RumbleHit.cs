/*
 * A serializable controller rumble pulse (motor index, level and duration) that can be disabled,
 * plus a set of pulses for goose actions.
 */
using System;
using UnityEngine;

[Serializable]
public struct RumbleHit
{
    public bool disabled;
    public int motorIndex;
    public float motorLevel;
    public float duration;
}

[Serializable]
public struct RumbleSet
{
    public RumbleHit pickUp;
    public RumbleHit release;
    public RumbleHit peck;
    public RumbleHit shoo;
    public RumbleHit honk;
    public RumbleHit rumbleEnabled;
    public RumbleHit ready;
}
