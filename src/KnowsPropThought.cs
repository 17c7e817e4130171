/*
 * Serializable snapshot of one KnowsProp. The constructor copies its sight, use, position, tidy,
 * clear-zone, home and holder data into plain fields as they stand at that moment. This lets the
 * state be shown or inspected without walking the live objects. The bool fields keep the values
 * from construction and do not follow later changes, while reference fields such as knowsProp,
 * prop and the homes still point at the live objects.
 */
using System;
using UnityEngine;


[System.Serializable]
public struct KnowsPropThought
{
    public string propName;
   
    public KnowsProp knowsProp;
    public Prop prop;
    public bool isSeen;
    public bool isInUse;
    public KnowsProp.PositionState positionState;
    public bool needsTidying;
    public bool needsAdopting;
    public bool unreachable;
    public bool unavailable;
    public ClearZone currentClearZone;
    public ClearZone assumedClearZone;
    public bool needsClearing;
    public KnowsPropPriority priority;
    public PropHome currentHome;
    public PropHome assumedPin;
    public Holder assumedHolder;
    public KnowsPropTidyRules tidyRules;
    public bool settled;
    public KnowsPropThought(KnowsProp knowsProp)
    {
        // Reads the name through knowsProp.prop, so the KnowsProp must already have its prop set.
        propName = knowsProp.prop.gameObject.name;
        this.knowsProp = knowsProp;
        prop = knowsProp.prop;
        isSeen = knowsProp.isSeen;
        isInUse = knowsProp.isInUse;
        positionState = knowsProp.positionState;
        needsTidying = knowsProp.needsTidying;
        // needsAdopting is computed by NeedsAdopting rather than copied, so it folds in the tidy
        // rule, the prop's availability and whether anyone holds it right now.
        needsAdopting = knowsProp.tidyDecisions.NeedsAdopting();
        priority = knowsProp.priority;
        currentHome = knowsProp.currentHome;
        assumedPin = knowsProp.assumedToBeOnPin;
        assumedHolder = knowsProp.assumedHolder;
        currentClearZone = knowsProp.clearZones.currentClearZone;
        assumedClearZone = knowsProp.clearZones.assumedClearZone;
        needsClearing = knowsProp.clearZones.needsClearing;
        tidyRules = knowsProp.tidyDecisions.tidyRules;
        unreachable = knowsProp.unreachable;
        unavailable = knowsProp.unavailable;
        settled = knowsProp.settledPositionInformation.settled;
    }

}
