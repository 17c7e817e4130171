/*
 * Makes a chosen person react when its switch reaches a matching state. GetOwner picks the brain
 * by PersonType. The Condition decides whether the reaction fires at once, only if that brain is
 * already aware of switchToBeAwareOf, or later from Update when the brain first becomes aware.
 */
using UnityEngine;


public class ReactionSwitchEffect : MonoBehaviour, ISwitchEffect
{
    [Header("Person")] public PersonType personType;
    public FolkReference specificPerson;
    public PropReference lastToHold;

    [Header("Conditions")] 
    public Condition condition;
    public PeckSwitch switchToBeAwareOf;
    public int specificState;
    
    [Header("Reaction")] 
    public ReactionName reaction;
    public IdealReference showThisIdeal;
    public Transform focusOnThis;


    /// <summary>
    /// Brain of the last holder of lastToHold's prop. It stays null until that prop is grabbed, and
    /// it is only tracked if the prop resolved in Start.
    /// </summary>
    Brain lastHoldingBrain;
    /// <summary>
    /// Only one pending brain is kept, so a new WhenNextAware request replaces an earlier one that
    /// has not fired yet.
    /// </summary>
    Brain triggerMeWhenNextAware;
    
    public void Start()
    {
        specificPerson.Initialize();
        lastToHold.Initialize();
        showThisIdeal.Initialize();

        if (lastToHold.prop)
        {
            lastToHold.prop.propEvents.onGrab += OnGrab;
        }
    }

    public void OnGrab(Prop prop, Holder holder)
    {
        lastHoldingBrain = holder.brain;
    }

    /// <summary>
    /// Returns null for LastToHoldProp before any grab, and for any type not handled below. A null
    /// owner makes SetState do nothing.
    /// </summary>
    public Brain GetOwner(SwitchUser switchUser)
    {
        if (personType == PersonType.SpecificPerson)
        {
            return specificPerson.brain;
        }
        else if (personType == PersonType.SwitchUser)
        {
            return switchUser.brain;
        }
        else if (personType == PersonType.LastToHoldProp)
        {
            return lastHoldingBrain;
        }

        return null;
    }
    

    public void SetState(int state, SwitchUser switchUser)
    {
        // A negative specificState matches every state. For example, -1 reacts to all states and 2
        // reacts only to state 2.
        if (specificState < 0 || specificState == state)
        {
            Brain owner = GetOwner(switchUser);

            if (owner == null)
            {
                return;
            }

            if (condition == Condition.Always)
            {
                TriggerReaction(owner);
            }
            else if (condition == Condition.IfAwareAtTime)
            {
                if (owner.senses.IsAwareOfPeckSwitch(switchToBeAwareOf))
                {
                    TriggerReaction(owner);
                }
            }
            else if (condition == Condition.WhenNextAware)
            {
                triggerMeWhenNextAware = owner;
            }
        }
    }

    /// <summary>
    /// The optional ideal and stare target are written onto the ReactionState that the request
    /// returns.
    /// </summary>
    public void TriggerReaction(Brain brain)
    {
        ReactionState reactionState = brain.decides.RequestReaction(reaction);

        if (showThisIdeal.ideal)
        {
            reactionState.imagineThis = showThisIdeal.ideal;
        }

        if (focusOnThis != null)
        {
            reactionState.shouldStareAtThis = focusOnThis;
        }
    }

    public void Update()
    {
        if (triggerMeWhenNextAware != null)
        {
            if (triggerMeWhenNextAware.senses.IsAwareOfPeckSwitch(switchToBeAwareOf))
            {
                TriggerReaction(triggerMeWhenNextAware);
                triggerMeWhenNextAware = null;
            }
        }
    }

    public enum Condition
    {
        Always,
        IfAwareAtTime,
        WhenNextAware,
    }

    public enum PersonType
    {
        SpecificPerson,
        SwitchUser,
        LastToHoldProp
    }
}
