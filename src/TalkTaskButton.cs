using UnityEngine;

/// <summary>
/// Main and waiting jobs for one person in one stage.
/// </summary>
[System.Serializable]
public struct TalkStageIndividual
{
    public JobReference mainJob;
    public JobReference waitingJob;

    /// <summary>
    /// Both references resolve even if unused; an empty mainJob is allowed.
    /// </summary>
    public void Initilialize()
    {
        mainJob.Initialize();
        waitingJob.Initialize();
    }

    public Job GetJob(bool main)
    {
        if (main)
        {
            // we might not always have a main, a lot of the time one person works an interesting prop but the other is just chilling
            if (mainJob.job == null)
            {
                return waitingJob.job;
            }

            return mainJob.job;
        }


        // Before both are ready everyone does their waiting job.
        return waitingJob.job;
    }
}

/// <summary>
/// One stage per switch state, indexed by the switch system's current state.
/// </summary>
[System.Serializable]
public struct TalkStage
{
    public string label;
    public TalkStageIndividual personA;
    public TalkStageIndividual personB;

    public void Initialize()
    {
        personA.Initilialize();
        personB.Initilialize();
    }
}
