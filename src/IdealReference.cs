/*
 * Serializable link to an Ideal resolved by Initialize: a direct reference wins, else a non-empty
 * name is looked up through GameCollections, else ideal keeps its previous value.
 */
using System;
using Rewired;
using UnityEngine;

[Serializable]
public class IdealReference
{
    [ManagedReferenceName]
    public string idealName;
    [HideInInspector]
    public Ideal ideal;

    public Ideal directReference;

    public void Initialize()
    {
        if (directReference != null)
        {
            ideal = directReference;
            return;
        }

        if (idealName != null && idealName.Length>0)
        {
            ideal = GameCollections.GetRegisteredObject<Ideal>(idealName);
        }
    }
}
