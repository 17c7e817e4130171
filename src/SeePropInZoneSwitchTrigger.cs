/*
 * Tracks whether a folk believes a prop is inside a zone and pecks switches on the folk's behalf
 * when that belief flips. Seeing the prop inside the zone sets the belief and pecks onSeeInZone.
 * Seeing it outside, or the record turning Missing, clears the belief and pecks onSeeOutsideZone.
 * The KnowsProp record is fetched on the first Update.
 */
using UnityEngine;

public class SeePropInZoneSwitchTrigger : MonoBehaviour
{
    [Header("conditions")]
    public FolkReference who;
    public PropReference propReference;
    public PropZone zone;

    [Header("switches")]
    public SwitchReference onSeeInZone;
    public SwitchReference onSeeOutsideZone;

    [Header("debug")]
    public bool logVerbose;

    private KnowsProp knowsProp;
    private bool assumedInZone;
    private bool initialized;

    void Start()
    {
        who.Initialize();
        propReference.Initialize();
        onSeeInZone.Initialize();
        onSeeOutsideZone.Initialize();
    }

    void Initialize()
    {
        knowsProp = who.brain.knows.GetKnowsProp(propReference.prop);
        initialized = true;
    }

    void Update()
    {
        if (!initialized)
            Initialize();

        // The belief changes only while the prop is seen, so a prop moved out of the zone unseen
        // keeps assumedInZone true until it is seen again or goes Missing.
        if (knowsProp.isSeen && !assumedInZone && zone.props.Contains(knowsProp.prop))
        {
            assumedInZone = true;
            if (onSeeInZone.peckSwitch)
            {
                onSeeInZone.peckSwitch.Peck(who.brain.body.switchUser);
                return;
            }
        }
        else if (knowsProp.isSeen && assumedInZone && !zone.props.Contains(knowsProp.prop))
        {
            assumedInZone = false;
            if (onSeeOutsideZone.peckSwitch)
            {
                onSeeOutsideZone.peckSwitch.Peck(who.brain.body.switchUser);
                return;
            }
        }
        else if (knowsProp.positionState == KnowsProp.PositionState.Missing && assumedInZone)
        {
            assumedInZone = false;
            if (onSeeOutsideZone.peckSwitch)
            {
                onSeeOutsideZone.peckSwitch.Peck(who.brain.body.switchUser);
            }
        }
    }
}
