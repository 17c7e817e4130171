using UnityEngine;

public class SwitchState : IHumanState
{
    //A state which represents the person using a switch.
    public Brain brain;
    KnowsSwitch knowsSwitch;
    private FollowThroughState followThroughState;
    public int minPriority;
    public bool isDesired { get; set; }

    //1. go to the switch
    //2. use the switch
    //3. wait for the switch to be still off
    //a. if the switch is still off after some time, repeat steps 1,2,3
    //b. if the switch turned on qickly, 
    //4. find something else to do

    public SwitchState(Brain useThisBrain)
    {
        brain = useThisBrain;
        isDesired = false;
    }

    public void Enter()
    {
        // With no bad switch right now, the previously stored knowsSwitch is kept.
        if (brain.knows.mostImportantBadSwitch != null)
        {
            knowsSwitch = brain.knows.mostImportantBadSwitch;
        }
        brain.does.SetUrgent(knowsSwitch.assumedUrgent);
        // The held item is kept if it is the switch's key or job key, or its priority is normal or
        // higher.
        if(brain.holder.holding && brain.holder.holding && brain.holder.holding != knowsSwitch.peckSwitch.keyOrJobKey && brain.knows.GetKnowsProp(brain.holder.holding).priority < KnowsPropPriority.normal)
        {
            brain.holder.Drop();
        }


        followThroughState = FollowThroughState.NotStarted;
    }

    public void Exit()
    {
        knowsSwitch = null;
        followThroughState = FollowThroughState.NotStarted;

    }

    public bool CheckIfDesired()
    {
        return brain.knows.mostImportantBadSwitch != null && brain.knows.mostImportantBadSwitch.priority >= minPriority;
    }

    public bool IsStillDesired()
    {
        // While a switch is mid-use, the state stays even if that switch stops qualifying.
        if (knowsSwitch != null && followThroughState == FollowThroughState.InProgress)
        {
            return true;
        }
        return CheckIfDesired();
    }

    public void Update()
    {
        // The target switch only changes between uses, never mid follow-through.
        if (followThroughState != FollowThroughState.InProgress && brain.knows.mostImportantBadSwitch != null)
        {
            knowsSwitch = brain.knows.mostImportantBadSwitch;
        }
        if (knowsSwitch != null && knowsSwitch.peckSwitch.ideal != null)
        {
            brain.imagines.SetIdeal(knowsSwitch.peckSwitch.ideal);
        }
        brain.does.SetUrgent(knowsSwitch.assumedUrgent);
        brain.does.UseSwitch(knowsSwitch.peckSwitch, out followThroughState);
        if (followThroughState == FollowThroughState.Finished)
        {
            // Cleared on finishing so the next Update takes the current most important bad switch.
            knowsSwitch = null;
            brain.body.jobDoer.ClearCurrentJob();
        }
    }

}
