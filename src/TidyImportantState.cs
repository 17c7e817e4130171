using UnityEngine;

public class TidyImportantState : IHumanState
{
    //A state representing the brain tidying up something very important that's out of it's place.

    public Brain brain;
    public bool isDesired { get; set; }
    KnowsProp lastOutOfPlace;
    FollowThroughState followThroughState;

    public TidyImportantState(Brain useThisBrain)
    {
        brain = useThisBrain;
    }

    public void Enter()
    {
        followThroughState = FollowThroughState.NotStarted;
        brain.does.SetUrgent(false);
    }

    public void Exit()
    {
        followThroughState = FollowThroughState.NotStarted;
    }

    public bool CheckIfDesired()
    {
        //ok so if you have something that needs tidying up and it's in your hand, and it's important
        KnowsProp closestThing = brain.knows.closestKnowsItemThatNeedsTidying;
        //so: closestthing needs tidying bcause it's out of place or needs to be stackded
        //it should tidy up whatters in its hand if that can be done w/ this high prediority state
        return closestThing != null && !closestThing.unavailable && closestThing.prop == brain.holder.holding && closestThing.priority == KnowsPropPriority.high;
    }

    public bool IsStillDesired()
    {
        // A put-away already in progress continues whatever CheckIfDesired says.
        if(lastOutOfPlace != null && followThroughState == FollowThroughState.InProgress)
        {
            return true;
        }
        return CheckIfDesired();
    }

    public void Update()
    {
        if(lastOutOfPlace != null && followThroughState == FollowThroughState.InProgress)
        {
            if(brain.logVerbose)
            {
                Debug.Log(brain + " this is an intended followthrough putaway", brain);
            }
            // Continuing calls pass true, and the first call below passes false.
            brain.does.PutAway(lastOutOfPlace, out followThroughState, true);
        }
        else if(brain.holder.holding)
        {
            KnowsProp knowsProp = brain.knows.GetKnowsProp(brain.holder.holding);
            // A held high-priority item that is not in use is put away. Otherwise the person goes
            // to fetch the closest item needing tidying.
            if(knowsProp.priority == KnowsPropPriority.high && !knowsProp.isInUse)
            {
                brain.does.PutAway(knowsProp, out followThroughState, false);
                lastOutOfPlace = knowsProp;
            } else
            {
                brain.does.GoAndGet(brain.knows.closestKnowsItemThatNeedsTidying, true);
            }
        } 
        else
        {
            brain.does.GoAndGet(brain.knows.closestKnowsItemThatNeedsTidying, true);
        }
    }

}
