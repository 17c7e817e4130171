/*
 * Runs one response job for a folk whenever a switch fires in the chosen state. SetState sets
 * shouldReact on a matching state and, when cancelInOtherStates is set, clears it on any other
 * state. The task is added to the folk's TaskState at taskPriority, and priority reads and writes
 * subPriority. IsDesired holds the task back while the job's prop is unavailable to the folk;
 * DoTask drops any unrelated held prop, runs the job and pecks onFinished once the job ends. Exit
 * clears the flag unless continueAfterInteruption is set.
 */
using UnityEngine;

public class SwitchResponseTask : MonoBehaviour, ICustomTask, ISwitchEffect
{
    public FolkReference who;
    public JobReference responseJob;
    public TaskState.TaskPriority taskPriority = TaskState.TaskPriority.High;
    [Tooltip("lower is more important")]
    public int subPriority;
    public int specificState = -1;
    private bool shouldReact;
    private bool initialized;
    public bool cancelInOtherStates;
    public bool logVerbose;
    public bool continueAfterInteruption;
    public SwitchReference onFinished;

    public void Initialize()
    {
        who.Initialize();
        responseJob.Initialize();
        this.onFinished.Initialize();
        TaskState.AddTask(who.brain, this, taskPriority);
        this.initialized = true;
    }
    public void Update()
    {
        if (this.logVerbose)
        {
            MonoBehaviour.print(this + " should React? " + shouldReact);
        }
    }
    public void SetState(int state, SwitchUser switchUser)
    {
        if (logVerbose)
        {
            MonoBehaviour.print("a switch is requesting: " + this);
        }
        if (!this.initialized)
        {
            Initialize();
        }
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            this.shouldReact = true;
        }
        else
        {
            if (this.cancelInOtherStates)
            {
                this.shouldReact = false;
            }
        }
    }

    public int priority
    {
        get
        {
            return subPriority;
        }
        set
        {
            subPriority = value;
        }
    }

    public void Exit(Brain brain)
    {
        if (!continueAfterInteruption)
        {
            shouldReact = false;
        }
    }

    public bool IsDesired(Brain brain)
    {
        if (!initialized)
        {
            Initialize();
        }
        if (this.logVerbose)
        {
            MonoBehaviour.print(this + " should React? " + shouldReact);
        }
        // A job with no prop skips this check, and a prop the folk has no KnowsProp for also
        // passes.
        if (responseJob.job.propReference.prop)
        {
            //if this job calls for a prop, we should check if we're able to interact with it first
            var knownProp = who.brain.knows.GetKnowsProp(responseJob.job.propReference.prop);
            if (knownProp != null && knownProp.unavailable)
            {
                return false;
            }
        }
        return shouldReact;
    }

    public void DoTask(Brain brain, out FollowThroughState followThroughState)
    {
        followThroughState = FollowThroughState.NotStarted;
        // Only a held item that differs from the job's prop is dropped; if the job has no prop,
        // whatever is held stays in hand.
        if (brain.holder.holding)
        {
            //you may be holding something you know about that does not corespond to the job,
            if (responseJob.job.propReference.prop)
            {
                if (brain.holder.holding != responseJob.job.propReference.prop)
                {
                    brain.holder.Drop();
                }
            }
        }
        brain.does.DoPropJob(responseJob.job, out followThroughState);
        if (logVerbose)
        {
            print("doing task: " + this + " follow through state: " + followThroughState);
        }
        if (followThroughState == FollowThroughState.Finished)
        {
            shouldReact = false;
        }
        //in case something else turned it off, false, but not vice versa
        if (!shouldReact)
        {
            // If SetState cleared the flag mid-job through cancelInOtherStates, this reports
            // Finished even though the job was still running, and onFinished is pecked below.
            followThroughState = FollowThroughState.Finished;
        }

        if (followThroughState == FollowThroughState.Finished)
        {
            // The peck comes from the folk's switchUser on any call that ends Finished, including
            // a cancelled one.
            if (this.onFinished.peckSwitch != null)
            {
                this.onFinished.peckSwitch.Peck(brain.body.switchUser, -1);
            }
        }
    }
}
