using UnityEngine;

/// <summary>
/// Fallback state. CheckIfDesired and IsStillDesired always return true, so it runs whenever
/// nothing else claims the brain. Each Update hands the work off to another state or to brain.does.
/// </summary>
public class IdleState : IHumanState
{
    //A state that represents being idle, and deciding what to do next.
    //Also includes helpful stuff related to always doing something.
    public Brain brain;
    /// <summary>
    /// Index into the preset job queue. It wraps with modulo, so with 3 preset jobs it goes 0, 1,
    /// 2, 0.
    /// </summary>
    private int nextJob;
    public bool isDesired { get; set; }
    public IdleState(Brain useThisBrain)
    {
        brain = useThisBrain;
        isDesired = true;
    }

    public void Enter()
    {
        brain.does.SetUrgent(false);
        brain.isIdle = true;
        // Anything still held from the previous state is dropped on entering idle.
        if(brain.holder.holding)
        {
            brain.holder.Drop();
        }
    }

    public void Exit()
    {
        brain.isIdle = false;
    }

    public bool CheckIfDesired()
    {
        return true;
    }

    public bool IsStillDesired()
    {
        return true;
    }

    public void Update()
    {
        if(brain.logVerbose)
        {
            Debug.Log(brain.folk + "  bottomed out to idleState, picking a new job");
        }
        Roll(0);
    }

    private bool HasPresetLoop()
    {
        return brain.specificPerson.personalityDifferences.presetJobQueue.Length > 0;
    }

    private void FollowPresetLoop()
    {
        brain.brainStates.propJobState.isDesired = true;
        brain.brainStates.propJobState.SetJob(brain.specificPerson.personalityDifferences.presetJobQueue [nextJob]);
        nextJob = (nextJob + 1) % brain.specificPerson.personalityDifferences.presetJobQueue.Length;
    }

    private void Roll(int depth)
    {
        //if the brain has no goals to go to, goofs off
        //randomly chooses an activity the person could work on right now
        //possible idle acctivites are; visiting other homes, doing truckjobs, or doing propjobs
        //after choosing an activity it reruns the function, until it bottoms out and just does nothing.
        depth++;
        // Each unusable roll recurses one level deeper. The 1000 cap ends the recursion when no
        // activity is allowed or available, and then this Update picks nothing.
        if (depth > 1000)
        {
            Debug.LogWarning(brain + " has nothing to do");
            return;
        }
        // A preset queue replaces the random choice entirely.
        if (HasPresetLoop())
        {
            Debug.LogWarning(brain + "has a preset loop. This feature is currently only for videos");
            FollowPresetLoop();
            return;
        }
        // Integer Random.Range excludes the max, so theRoll is 0, 1 or 2, one for each branch
        // below.
        int theRoll = Random.Range(0, 3);
        if (theRoll == 0)
        {
            //visit the next home
            if (brain.allowVisiting && brain.myDestinations.Count > 0)
            {
                // People who avoid visiting reroll while depth is below 6, so they only visit once
                // five earlier rolls have been spent.
                if (brain.avoidVisiting && depth < 6)
                {
                    Roll(depth);
                    return;
                }
                brain.brainStates.visitState.isDesired = true;
                brain.brainStates.visitState.UpdateDestination();
            }
            else
            {
                Roll(depth);
            }
            return;
        }
        if (theRoll == 1)
        {
            //cycle homes. 
            if (brain.allowTruckJobs && brain.myTruckJobGroups.Length > 0)
            {
                if (brain.logVerbose)
                {
                    Debug.Log(brain.folk + " I would like to change some homes", brain);
                }
                brain.does.CycleHomes(brain.myTruckJobGroups [Random.Range(0, brain.myTruckJobGroups.Length)]);
            }
            else
            {
                Roll(depth);
            }
            return;
        }
        if (theRoll == 2)
        {
            //find a random job on this person
            if (brain.allowPropJobs && brain.myJobs.Count > 0)
            {
                brain.brainStates.propJobState.isDesired = true;
                brain.brainStates.propJobState.SetRandomJob();
            }
            else
            {
                Roll(depth);
            }
        }

    }
}
