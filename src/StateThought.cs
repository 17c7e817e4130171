/*
 * Serializable snapshot of a human state: its ToString name and whether it was desired.
 */
using System;
using UnityEngine;


[System.Serializable]
public struct StateThought
{
    
    public StateThought(IHumanState state)
    {
        this.name = state.ToString();
        this.isDesired = state.isDesired;
    }

    public string name;
    public bool isDesired;

}
