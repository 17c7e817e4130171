/*
 * Holds a brain's belief about one PeckSwitch: its assumed state, urgency, priority and whether it
 * is in a bad state. The constructor finds a related prop, either above the switch in the
 * hierarchy or through the switch's job. It registers a KnowsProp for that prop through the knows
 * manager so availability can be checked. Update refreshes the beliefs only while the brain's
 * senses are aware of the switch. It raises onStateChange when the observed state differs from the
 * assumed one, and asks the brain to react with a shock when the switch newly enters a bad state.
 */
using UnityEngine;
public class KnowsSwitch
{

    public delegate void KnowsSwitchStateChange(int newState);

    private Brain brain;
    public PeckSwitch peckSwitch;
    public bool isInBadState;
    public KnowsProp knowsProp;
    private bool hasKnowsProp;

    /// <summary>
    /// True when the linked prop, or the known prop for the switch's key, is unavailable; a switch
    /// with neither is treated as available.
    /// </summary>
    public bool unavailable
    {
        get
        {
            if (hasKnowsProp && knowsProp.unavailable)
            {
                return true;
            }

            if (peckSwitch.keyOrJobKey != null)
            {
                if (brain.knows.GetKnowsProp(peckSwitch.keyOrJobKey).unavailable)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool isInUse;
    public int priority;
    public int assumedState;
    public bool assumedUrgent;
    public KnowsSwitchStateChange onStateChange;
    public KnowsSwitch(Brain useThisBrain, PeckSwitch useThisPeckSwitch, Knows knows)
    {
        
        // right now if you can't get a KnowsProp for this PeckSwitch, then it's immutable, you can't update to know when it changes, or know when the propHome becomes unreachable
        brain = useThisBrain;
        peckSwitch = useThisPeckSwitch;
        // Prefers a Prop among the switch's parents and falls back to the prop referenced by the
        // switch's job.
        Prop prop = peckSwitch.GetComponentInParent<Prop>();
        if (prop == null)
        {
            if (peckSwitch.jobReference.job != null)
            {
                if (peckSwitch.jobReference.job.propReference.prop)
                {
                    prop = peckSwitch.jobReference.job.propReference.prop;
                }
            }
        }
        if (prop) 
        {
            knowsProp = knows.knowsManager.AdoptPropIfNeeded(prop);
            hasKnowsProp = true;
        }

        if (peckSwitch.switchSystem == null)
        {
            Debug.LogWarning(brain.folk + " switch system missing on" + peckSwitch, peckSwitch);
        }

        // Starts from the switch's real current state, so the first Update raises no change event.
        assumedState = peckSwitch.switchSystem.currentState;

    }

    public void OnStateChange(int newState)
    {
        if (onStateChange != null)
        {
            onStateChange(newState);
        }
    }

    public void Update()
    {
        
        // Kept so the shock fires only on the transition into a bad state, not on every update
        // while it stays bad.
        bool previouslyBad = isInBadState;
        // While the brain is not aware of the switch, every belief keeps its last value.
        if (brain.senses.IsAwareOfPeckSwitch(peckSwitch))
        {
            if (peckSwitch.SwitchIsActive())
            {
                assumedUrgent = peckSwitch.isUrgent();
                if (peckSwitch.switchSystem.currentState != assumedState)
                {
                    assumedState = peckSwitch.switchSystem.currentState;
                    OnStateChange(assumedState);
                }
                priority = peckSwitch.currentStatePriority;

                isInBadState = peckSwitch.IsInBadState();
                
            }
            else
            {
                // An inactive switch reads as calm: not urgent, zero priority and not bad; the
                // assumed state is left as it was.
                assumedUrgent = false;
                priority = 0;
                isInBadState = false;
            }
            
        }
        
        if (!previouslyBad && isInBadState)
        {
            if (peckSwitch.shouldCauseShock)
            {
                brain.decides.GetSwitchShocked(peckSwitch);
            }
                
        }
        
        
    }

}
