/*
 * Resolves a PeckSwitch for its owner. Initialize prefers the direct reference and otherwise looks
 * one up in GameCollections by referenceName. With neither set, peckSwitch keeps whatever value it
 * already had.
 */
using System;
using UnityEngine;



[Serializable]
public class SwitchReference
{
    [ManagedReferenceName] 
    public string referenceName;
    public PeckSwitch directReference;
    [HideInInspector] public PeckSwitch peckSwitch;


    public void Initialize()
    {
        if (directReference != null)
        {
            peckSwitch = directReference;
            return;
        }

        if (referenceName != null && referenceName.Length > 0)
        {
            peckSwitch = GameCollections.GetRegisteredObject<PeckSwitch>(referenceName);
            return;
        }
    }
}
