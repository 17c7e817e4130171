/*
 * Per-prop overrides for a seat; Initialize must run before propReference.prop is compared.
 */
using UnityEngine;

[System.Serializable]
public struct SitDownSpecialProp
{
    public PropReference propReference;
    public ReactionSet reactionSet;
    public Job pickUpJob;
    public Job putAwayJob;

    public void Initialize()
    {
        propReference.Initialize();
    }
}
