/*
 * Reports props entering or leaving the sibling PropZone to the owner's knowledge. Only props in
 * specificProps count, or every prop when that array is empty. On entry, an unknown prop is
 * adopted as lost with tidying off, and the zone is entered only if the owner is not the prop's
 * owner, an extra owner or a non-cleaning owner. On exit the zone is left.
 */
using UnityEngine;

[RequireComponent(typeof(PropZone))]
public class ClearZone : MonoBehaviour {
    public Folk Owner;
    private Brain brain;
    public PropHomeReference dropOffPoint;
    public PropHomeReference dropOffIfFailed;
    [HideInInspector]
    public PropZone propZone;
    public PropReference[] specificProps;

    private void Start()
    {
        this.brain = GameCollections.GetFolk(Owner);
        propZone = GetComponent<PropZone>();

        propZone.onAddProp += AddProp;
        propZone.onRemoveProp += RemoveProp;

        dropOffPoint.Initialize();
        dropOffIfFailed.Initialize();
        foreach (PropReference propRef in specificProps)
            propRef.Initialize();

        // These checks only log; with no brain, AddProp and RemoveProp later do nothing.
        if (dropOffPoint.propHome == null)
            Debug.LogWarning("Clear Zone: " + this.gameObject.name + " has no drop off point");

        if (brain == null)
            Debug.LogWarning("Clear Zone: " + this.gameObject.name + " has no human. Is there a person called - " + Owner + " - in the scene?");
    }

    bool PropMatches(Prop prop)
    {
        // An empty array means no filter, so any prop matches.
        if (specificProps.Length == 0)
            return true;

        foreach (var propRef in specificProps)
        {
            if (propRef.prop == prop)
                return true;
        }
        return false;
    }

    void AddProp(Prop prop)
    {
        if (!PropMatches(prop))
            return;
        if(brain == null)
        {
            Debug.LogWarning("the clear zone: " + this + " has no owner");
            return;
        }
        var knowsProp = this.brain.knows.GetKnowsProp(prop);
        if (knowsProp == null)
        {
            knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(prop);
            // Marking it lost and updating lets the clear zone logic drive this prop rather than
            // normal tidying.
            knowsProp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy; // we are dealing with this only, not the generic manager
            knowsProp.positionState = KnowsProp.PositionState.Lost;
            knowsProp.Update();
        }
        // The owner's own, shared or non-cleaning props are left alone; the zone is entered only
        // for props that belong to someone else.
        if (knowsProp.prop.owner != brain.specificPerson.who && !knowsProp.prop.extraOwners.Contains(brain.specificPerson.who) && !knowsProp.prop.nonCleaningOwners.Contains(brain.specificPerson.who))
        {
            knowsProp.clearZones.EnterZone(this);
        }
    }

    void RemoveProp(Prop prop)
    {
        if (!PropMatches(prop))
            return;
        if (brain == null)
            return;
        // Relies on the knowledge entry that AddProp creates for matching props on entry.
        var knowsProp = this.brain.knows.GetKnowsProp(prop);
        knowsProp.clearZones.ExitZone(this);
    }
}
