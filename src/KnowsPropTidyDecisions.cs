/*
 * Decides how one known prop should be tidied, through the tidyRules value. SetNeedsClearing,
 * SetAsAdoptZoneProp and SetAsSwitcherooZoneProp switch the rule between clearing, not tidying and
 * wanting adoption, and FinishAdoption promotes an adopted prop to tidying everywhere. Update
 * keeps the rule consistent: it drops needsTidying under dontTidy and abandons adoption once the
 * prop is neither in its zone nor assumed to be there. NeedsTidying, NeedsAdopting and
 * ShouldTakeItemFromGoose read the rule to answer the brain's questions.
 */
using System;
using System.Linq;
using UnityEngine;

public class KnowsPropTidyDecisions
{
    public KnowsPropTidyDecisions(KnowsProp knowsProp)
    {
        this.knowsProp = knowsProp;
        // A prop owned by this brain's own person starts familiar, which later keeps switcheroo
        // adoption from overwriting its tidy rule.
        if (knowsProp.prop.owner == knowsProp.brain.specificPerson.who)
        {
            familiar = true;
        }
    }

    public Brain brain
    {
        get
        {
            return knowsProp.brain;
        }
    }

    public KnowsProp knowsProp;

    public KnowsPropTidyRules tidyRules;
    public PropZone propZone;
    public bool assumedLocationIsInZone;
    public bool familiar;

    public void SetNeedsClearing(bool needsClearing)
    {
        if (needsClearing)
        {
            tidyRules = KnowsPropTidyRules.needsClearing;
        }
        else
        {
            tidyRules = KnowsPropTidyRules.dontTidy;
        }
    }

    public void SetAsAdoptZoneProp(AdoptZone adoptZone)
    {
        tidyRules = KnowsPropTidyRules.wantsToBeAdopted;
        propZone = adoptZone.propZone;
        // Also rehomes the KnowsProp to the adopt zone's home, so the prop's home changes together
        // with the rule.
        knowsProp.ChangeHome(adoptZone.propHomeReference.propHome);
    }

    public void SetAsSwitcherooZoneProp(SwitcherooAdoptGroup switcherooAdoptGroup, PropHome preferredHome)
    {
        
        if (brain.logVerbose) Debug.Log(brain + " switcheroo adopting: " + knowsProp.prop.gameObject.name, brain);

        // Only unfamiliar props are marked as wanting adoption; familiar ones keep their rule,
        // though the zone and switcheroo data are set either way.
        if (!familiar)
        {
            tidyRules = KnowsPropTidyRules.wantsToBeAdopted;
        }
        
        propZone = switcherooAdoptGroup.propZone;

        knowsProp.switcherooDecisions.SetSwitcheroo(switcherooAdoptGroup, preferredHome);
    }

    
    public void Update()
    {
        if (tidyRules == KnowsPropTidyRules.dontTidy)
        {
            if (knowsProp.needsTidying)
            {
                if (brain.logVerbose) Debug.Log(brain.folk + " i thought I wanted to tidy: " + knowsProp.prop + " but I guess i'm wrong", brain);
                
            }
            // Cleared on every update while the rule is dontTidy, so a needsTidying set elsewhere
            // cannot persist under that rule.
            knowsProp.needsTidying = false;

        }

        if (tidyRules == KnowsPropTidyRules.wantsToBeAdopted)
        {
            bool inZone = propZone.props.Contains(knowsProp.prop);

            // Refreshed only while the prop is seen; while unseen, the last observed answer stands
            // as the assumption.
            if (knowsProp.isSeen)
            {
                assumedLocationIsInZone = inZone;
            }


            // Example: a prop carried out of the zone while seen sets both values false and
            // adoption is dropped; if it leaves unseen, the assumption stays true and adoption
            // goes on.
            if (!inZone && !assumedLocationIsInZone)
            {
                tidyRules = KnowsPropTidyRules.dontTidy;
            }
        }
    }

    public bool NeedsTidying()
    {
        // tidyEverywhere and needsClearing answer true; wantsToBeAdopted, dontTidy and any other
        // rule answer false.
        if (tidyRules == KnowsPropTidyRules.tidyEverywhere)
        {
            return true;
        }

        if (tidyRules == KnowsPropTidyRules.wantsToBeAdopted)
        {
            return false;
        }

        if (tidyRules == KnowsPropTidyRules.needsClearing)
        {
            return true;
        }
        
        return false;
        
    }

    public bool NeedsAdopting()
    {
        if (tidyRules != KnowsPropTidyRules.wantsToBeAdopted)
        {
            return false;
        }

        if (knowsProp.unavailable)
        {
            return false;
        }

        // Adoption is wanted only for an available prop that nobody is holding.
        if (knowsProp.prop.heldBy == null)
        {
            return true;
        }

        return false;

    }


    public void FinishAdoption()
    {

        tidyRules = KnowsPropTidyRules.tidyEverywhere;

        familiar = true;
    }

    public bool ShouldTakeItemFromGoose()
    {
        // Props that tolerate the goose holding them are never snatched; otherwise the answer
        // follows NeedsTidying.
        if (knowsProp.prop.tolerateGooseHolding)
        {
            return false;
        }

        return NeedsTidying();
        
    }

}
