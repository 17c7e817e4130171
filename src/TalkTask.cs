/*
 * Lets one folk take part in a two-person talk sequence as a custom brain task. Initialize
 * resolves the folk and registers the task with TaskState at taskPriority. Each Update asks the
 * sequence for this person's current job, and the task is desired while a job exists. DoTask then
 * runs that job as a prop job. IsReady reports whether this person has been engaged in the job for
 * over half a second.
 */
using UnityEngine;

[System.Serializable]
public class TalkTask : ICustomTask
{
    public TaskState.TaskPriority taskPriority = TaskState.TaskPriority.High;

    public void Initialize(TalkSequence.Person person, TalkSequence sequence)
    {
        this.person = person;
        this.sequence = sequence;

        // initialize the reference
        who.Initialize();

        // subscribe to the state
        TaskState.AddTask(who.brain, this, taskPriority);
    }

    public FolkReference who;
    [HideInInspector]
    public TalkSequence.Person person;
    public TalkSequence sequence;

    public bool doINeedToTalk = false;
    public FollowThroughState jobFollowthroughState;


    /// <summary>
    /// Seconds this side's job has been under way; it resets to zero while the job state is
    /// NotStarted.
    /// </summary>
    private float timeReady = 0;

    // ICustomTask Required
    [HideInInspector]
    public int priority { get; set; }

    public Job currentJob;
    public Job GetCurrentJob()
    {
        return sequence.GetCurrentJob(person);
    }

    public void Update()
    {
        currentJob = GetCurrentJob();
        doINeedToTalk = currentJob != null;
    }

    public bool IsReady()
    {
        // The sequence calls this for both tasks inside GetCurrentJob, so the time grows once per
        // call, not once per frame.
        if (jobFollowthroughState != FollowThroughState.NotStarted)
        {
            timeReady += Time.deltaTime;
        }
        else
        {
            timeReady = 0;
        }

        return timeReady > 0.5f;
    }

    public bool IsDesired(Brain brain)
    {
        return doINeedToTalk;
    }


    public void Exit(Brain brain)
    {
        // Resetting the job state also makes the next IsReady call reset the ready timer.
        jobFollowthroughState = FollowThroughState.NotStarted;
    }

    public void DoTask(Brain brain, out FollowThroughState followThroughState)
    {
        if (doINeedToTalk == false)
        {
            followThroughState = FollowThroughState.Finished;
            return;
        }

        followThroughState = FollowThroughState.NotStarted;

        if (currentJob != null)
        {
            brain.does.DoPropJob(currentJob, out jobFollowthroughState);
        }


        // Only InProgress is passed on; a job reporting Finished is returned as NotStarted.
        if (jobFollowthroughState == FollowThroughState.InProgress)
        {
            followThroughState = jobFollowthroughState;
        }
    }
}
