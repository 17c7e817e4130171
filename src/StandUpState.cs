using UnityEngine;

public class StandUpState : IHumanState
{
    //A state representing the person getting up from sitting down.
    //this is relevant because if interrupted, such as by a goose, you have to stand up that way.
    public Brain brain;
    public bool requested;
    Job standUpJob;
    public bool isDesired { get; set; }

    public StandUpState(Brain useThisBrain)
    {
        brain = useThisBrain;

    }

    public void Enter()
    {
        // The stand-up job is chosen on entering by urgency, so an urgent interruption can stand
        // up differently. This needs a sit-down group.
        standUpJob = brain.body.sitter.sitDownJobGroup.GetStandUpJob(brain.does.isUrgent);
    }

    public void Exit()
    {
        // Exit also stands the sitter up and clears requested, so leaving early leaves no pending
        // request.
        brain.body.sitter.SetToStanding();
        requested = false;
    }

    public bool CheckIfDesired()
    {
        return requested;
    }

    public bool IsStillDesired()
    {
        return requested;
    }

    public void Update()
    {
        FollowThroughState followThroughState;
        brain.does.DoPropJob(standUpJob, out followThroughState);
        if(followThroughState == FollowThroughState.Finished)
        {
            brain.body.sitter.SetToStanding();
            requested = false;
        }
    }
}
