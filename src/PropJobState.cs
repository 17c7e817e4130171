/*
 * Carries out one job: it fetches the job's prop unless the prop is already in hand or not needed,
 * runs the job until it reports finished, then may chain into a follow-up job. SetJob or
 * SetRandomJob must supply a job before Enter and Update run, since both read currentJob without a
 * null check. A job whose prop is unavailable can be replaced by its fuming job until that prop is
 * available again.
 */
using UnityEngine;

public class PropJobState : IHumanState
{
    //A state that causes the brain to interact with the world in a way it found. 
    public Brain brain;
    private Job currentJob;
    /// <summary>
    /// Holds the last cancelled or finished job, which SetRandomJob skips when another active job
    /// exists.
    /// </summary>
    private Job lastJob;
    private PropHome borrowedHome;
    private FollowThroughState followThroughState;
    private KnowsProp cancelFumeIfThisPropIsAvailable;

    public bool isDesired { get; set; }

    public PropJobState(Brain useThisBrain)
    {
        brain = useThisBrain;
        isDesired = false;
    }

    public void SetJob(Job job)
    {
        cancelFumeIfThisPropIsAvailable = null;
        if(brain.logVerbose)
        {
            Debug.Log(brain.folk + " setting new job: " + job, brain);
        }

        if (currentJob != null)
        {
            if (brain.logVerbose)
            {
                Debug.Log(brain + " warning: old job (" + currentJob + ") was not finished, but now I need to: " + job, brain);
            }
            // Cancelling first releases the old job's prop and records the old job as lastJob.
            CancelCurrentJob();
        }
        currentJob = job;
        if (currentJob.propReference.prop)
        {
            KnowsProp knowsProp = brain.knows.GetKnowsProp(currentJob.propReference.prop);
            if (knowsProp.unavailable && job.fumingJob.job)
            {
                if (brain.logVerbose)
                {
                    Debug.Log(brain.folk + " i wanted to " + job + " but I can't get my " + currentJob.propReference.prop + " so I'm going to fume with " + job.fumingJob.job, brain);
                }
                // The recursive call cancels the job just stored, so the original job becomes
                // lastJob. It also clears cancelFumeIfThisPropIsAvailable on entry, which is why
                // the watch is set only after it returns.
                SetJob(job.fumingJob.job);
                cancelFumeIfThisPropIsAvailable = knowsProp;
            }
            else
            {
                knowsProp.isInUse = true;
                if (brain.logVerbose)
                {
                    Debug.Log(brain.folk + " i'm going to try a prop job: " + currentJob.gameObject.name + "using this prop: " + currentJob.propReference.prop.gameObject.name, brain);
                }
            }
        }
        else
        {
            if (brain.logVerbose)
            {
                Debug.Log(brain.folk + " i'm going to try a prop job: " + currentJob.gameObject.name + " it has no prop", brain);
            }
        }
    }

    public void SetRandomJob()
    {
        if(brain.myJobs.Count == 0)
        {
            //you have no jobs. A strange thing to be. Perhaps you are unborn.
            CancelCurrentJob();
            return;
        }

        int numActiveJobs = 0;
        foreach(Job job in brain.myJobs)
        {
            if(job.isActiveAndEnabled)
            {
                numActiveJobs++;
            }
        }

        if(numActiveJobs == 0)
        {
            CancelCurrentJob();
            return;
        }

        Job jobToDo = brain.myJobs[Random.Range(0, brain.myJobs.Count)];
        // The loop ends because an acceptable job always exists. With one active job it is
        // accepted even if it was lastJob. With two or more, at least one differs from lastJob;
        // for example, with three jobs of which two are active, it keeps drawing until the other
        // active one comes up.
        while(!jobToDo.isActiveAndEnabled || (numActiveJobs>1 && lastJob == jobToDo))
        {
            jobToDo = brain.myJobs[Random.Range(0, brain.myJobs.Count)];
        }

        SetJob(jobToDo);
    }

    public void Enter()
    {
        brain.does.SetUrgent(false);
        brain.isIdle = true;
        // A held item other than the job's prop is dropped, while the prop itself is kept so the
        // job can start without fetching it again.
        if(brain.holder.holding && brain.holder.holding != currentJob.propReference.prop)
        {
            brain.holder.Drop();
        }
        if(currentJob.propReference.prop)
        {
            brain.knows.GetKnowsProp(currentJob.propReference.prop).isInUse = true;
        }
        followThroughState = FollowThroughState.NotStarted;
    }

    public void Exit()
    {
        // Jobs not marked cancelOnInterruption survive leaving the state and resume when it is
        // entered again.
        if (currentJob && currentJob.cancelOnInterruption)
        {
            CancelCurrentJob();
        }
        brain.isIdle = false;
    }

    public bool CheckIfDesired()
    {
        // Entering requires the prop to be absent or available, while IsStillDesired only requires
        // a job, so a running job is not dropped by this check.
        return currentJob != null && (currentJob.propReference.prop == null || !brain.knows.GetKnowsProp(currentJob.propReference.prop).unavailable);
    }

    public bool IsStillDesired()
    {
        return currentJob != null;
    }

    public void CancelCurrentJob()
    {
        if(currentJob)
        {
            if (brain.logVerbose)
            {
                Debug.Log(brain.folk + " cancelling the job: " + currentJob, brain);
            }
            if (currentJob.propReference.prop)
            {
                brain.knows.GetKnowsProp(currentJob.propReference.prop).isInUse = false;
            }
            lastJob = currentJob;
            currentJob = null;
        }

    }

    public void Update()
    {
        if(cancelFumeIfThisPropIsAvailable != null && !cancelFumeIfThisPropIsAvailable.unavailable)
        {
            CancelCurrentJob();
            return;
        }

        if (currentJob.propReference.prop != null && brain.knows.GetKnowsProp(currentJob.propReference.prop).unavailable)
        {
            isDesired = false;
        }
        // A disabled job is cancelled unless its follow-through is in progress, so an action
        // already under way is not cut off.
        if (followThroughState != FollowThroughState.InProgress && !currentJob.isActiveAndEnabled)
        {
            CancelCurrentJob();
            return;
        }
        //do we have the required prop?

        bool animationHandling = currentJob.handleItemWithAnimationEvents && currentJob.propReference.prop != null && currentJob.propReference.prop.isPinnedTo == brain.knows.GetKnowsProp(currentJob.propReference.prop).currentHome;
        // When the job moves its item through animation events and the prop is pinned to what the
        // person knows as its home, the job runs without the prop in hand.
        if (currentJob.propReference.prop == null || brain.holder.holding == currentJob.propReference.prop || animationHandling)
        {
            //great, we have what we need, now just go do it

            brain.does.DoPropJob(currentJob, out followThroughState);

            if (followThroughState == FollowThroughState.Finished)
            {
                
                // The job is kept in a local because CancelCurrentJob nulls currentJob; its
                // playThisJobNext then becomes the new current job.
                Job job = currentJob;
                CancelCurrentJob();
                if(job.playThisJobNext.job)
                {
                    brain.body.jobDoer.ClearCurrentJob();
                    SetJob(job.playThisJobNext.job);
                }
            }
        }
        else
        {
            //go get it
            //SPECIAL CASE, KNOWSPROPS ON SITDOWNJOBS THAT ARE ON BOARDS THAT ARE PINNED!
            if(currentJob.sitDownJobGroup != null && currentJob.propReference.prop.isPinnedTo && currentJob.sitDownJobGroup.GetSpecialProp(currentJob.propReference.prop).pickUpJob != null)
            {

                // A pinned prop on a sit-down group that has a pick-up job is fetched by running
                // that job instead of GoAndGet.
                brain.does.DoPropJob(currentJob.sitDownJobGroup.GetSpecialProp(currentJob.propReference.prop).pickUpJob);
                return;
            }
            brain.does.GoAndGet(currentJob.propReference.prop);
        }
    }

}
