/*
 * Makes a folk react to a bell switch by choosing one of three jobs and running it as a
 * super-priority task. SetState runs when the switch fires; if the state matches and the bell can
 * be heard by the folk's brain, it sets shouldReact and picks requiredJob. The choice depends on
 * whether the folk is fully seated in the sitting job's group and whether the test switch is in
 * state 1. IsDesired reports the flag, DoTask runs the job until it is Finished, and Exit clears
 * the flag. SetState and IsDesired both initialize lazily, and the flag makes sure the task is
 * registered only once.
 */
using UnityEngine;

public class BellResponseTask : MonoBehaviour, ICustomTask, ISwitchEffect
{
    public FolkReference who;
    public JobReference standingJob;
    public JobReference sittingJob;
    public JobReference sippingJob;
    public SwitchReference vulnerableTestSwitch;
    public HearAtDistance hearAtDistance;
    private bool shouldReact;
    private Job requiredJob;
    private bool initialized;

    public bool CanHearBell()
    {
        return this.hearAtDistance.CanBeHeardBy(who.brain);
    }
    public void Initialize()
    {
        who.Initialize();
        standingJob.Initialize();
        sittingJob.Initialize();
        sippingJob.Initialize();
        vulnerableTestSwitch.Initialize();
        who.brain.brainStates.taskStateSuperPriority.AddTask(this);
        this.initialized = true;
    }
    public void SetState(int state, SwitchUser switchUser)
    {
        if (!initialized)
        {
            Initialize();
        }
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            if (CanHearBell())
            {
                shouldReact = true;
                // Only a seat in the sitting job's group counts as seated; being seated elsewhere,
                // or standing, falls through to the standing job.
                if (who.brain.body.sitter.isCompletelySeated && who.brain.body.sitter.sitDownJobGroup == sittingJob.job.sitDownJobGroup)
                {
                    // In state 1 the held item is kept and the current prop job is cancelled so
                    // the sipping job can take over; in any other state the item is dropped first.
                    if (vulnerableTestSwitch.peckSwitch.switchSystem.currentState == 1)
                    {
                        this.requiredJob = this.sippingJob.job;
                        this.who.brain.brainStates.propJobState.CancelCurrentJob();
                    }
                    else
                    {
                        who.brain.holder.Drop();
                        this.requiredJob = this.sittingJob.job;
                    }

                }
                else
                {
                    who.brain.holder.Drop();
                    this.requiredJob = this.standingJob.job;
                }
            }
        }
    }
    public int specificState = -1;
    public int priority { get; set; }

    public void Exit(Brain brain)
    {
        shouldReact = false;
    }

    public bool IsDesired(Brain brain)
    {
        if (!initialized)
        {
            Initialize();
        }
        return shouldReact;
    }

    public void DoTask(Brain brain, out FollowThroughState followThroughState)
    {
        followThroughState = FollowThroughState.NotStarted;
        brain.does.DoPropJob(requiredJob, out followThroughState);
        if (followThroughState == FollowThroughState.Finished)
        {
            shouldReact = false;
        }
    }
}
