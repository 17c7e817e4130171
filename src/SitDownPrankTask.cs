/*
 * Handles a folk sitting down where the stool should be. When the sit-down switch fires in the
 * matching state and the stool is still pinned, the sit succeeded and the success switch is
 * pecked. Otherwise the folk reacts with the suspicious job if the stool-closeness switch is in
 * state 1, or with the fall job, which also makes the folk believe the stool is Missing. The
 * reaction runs as a super-priority task until its job finishes. Separately, a listener on the
 * folk's knowledge of the stool enables the idle sit-down jobs and disables the fume job while the
 * stool is believed at home, and does the reverse otherwise.
 */
using UnityEngine;

public class SitDownPrankTask : MonoBehaviour, ICustomTask, ISwitchEffect
{
    public FolkReference who;
    public JobReference suspiciousJob;
    public JobReference fallJob;
    public JobReference stoolFume;
    public SwitchReference stoolIsCloseTestSwitch;
    public PropReference stoolProp;
    KnowsProp stoolKnowsProp;
    public SwitchReference sucessfulSitDownSwitch;
    public JobReference[] sitDownIdleJobs;
    private bool shouldReact;
    private Job requiredJob;
    private bool initialized;
    public bool logVerbose;

    bool ThinksChairIsAtHome()
    {
        return stoolKnowsProp.positionState == KnowsProp.PositionState.AtHome;
    }

    /// <summary>
    /// This checks the real stool rather than the folk's belief, and any pin counts, not only its
    /// home.
    /// </summary>
    bool ChairIsAtHome()
    {
        return stoolProp.prop.isPinnedTo != null;
    }

    bool ChairIsClose()
    {
        //we all have a test switch that begins and resets based on our distance
        return stoolIsCloseTestSwitch.peckSwitch.switchSystem.currentState == 1;
    }

    public void Initialize()
    {
        who.Initialize();
        suspiciousJob.Initialize();
        fallJob.Initialize();
        stoolIsCloseTestSwitch.Initialize();
        stoolProp.Initialize();
        this.sucessfulSitDownSwitch.Initialize();
        foreach (JobReference jobReference in this.sitDownIdleJobs)
        {
            jobReference.Initialize();
        }
        this.stoolFume.Initialize();

        // Initialize can run from Update, SetState or IsDesired, whichever comes first; the
        // initialized flag keeps the task and the listener from being added twice.
        who.brain.brainStates.taskStateSuperPriority.AddTask(this);
        stoolKnowsProp = who.brain.knows.GetKnowsProp(stoolProp.prop);
        this.stoolKnowsProp.onPositionStateChange += this.OnPositionStateChange;
        this.initialized = true;
    }
    public void SetState(int state, SwitchUser switchUser)
    {
        if (this.logVerbose)
        {
            MonoBehaviour.print(this + "sit down prank is firing: " + state);
        }
        if (!this.initialized)
        {
            Initialize();
        }
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            if (this.ChairIsAtHome())
            {
                //we sucessfully tricked them!
                this.sucessfulSitDownSwitch.peckSwitch.Peck(null, -1);
            }
            else
            {
                this.shouldReact = true;
                if (this.ChairIsClose())
                {
                    this.requiredJob = this.suspiciousJob.job;
                }
                else
                {
                    this.requiredJob = this.fallJob.job;
                    // Only the fall path changes the folk's belief about the stool; the suspicious
                    // path leaves it as it was.
                    this.stoolKnowsProp.positionState = KnowsProp.PositionState.Missing;
                }
            }

        }
    }

    public int specificState = -1;
    public int priority { get; set; }

    public void Exit(Brain brain)
    {
        this.shouldReact = false;
    }

    public bool IsDesired(Brain brain)
    {
        if (!initialized)
        {
            Initialize();
        }
        return shouldReact;
    }
    /// <summary>
    /// The parameter shadows the field and is the KnowsProp raising the event, which is the stool's
    /// because that is the only one subscribed here.
    /// </summary>
    public void OnPositionStateChange(KnowsProp stoolKnowsProp)
    {
        if (stoolKnowsProp.positionState == KnowsProp.PositionState.AtHome)
        {
            //idle
            foreach (JobReference j in this.sitDownIdleJobs)
            {
                j.job.enabled = true;
            }
            this.stoolFume.job.enabled = false;
        }
        else
        {
            //suspicion
            foreach (JobReference j in this.sitDownIdleJobs)
            {
                j.job.enabled = false;
            }
            this.stoolFume.job.enabled = true;
        }
    }
    public void Update()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    public void DoTask(Brain brain, out FollowThroughState followThroughState)
    {
        followThroughState = FollowThroughState.NotStarted;
        brain.does.DoPropJob(requiredJob, out followThroughState);
        if (this.logVerbose)
        {
            MonoBehaviour.print("sit down prank state: " + followThroughState);
        }
        // Exit also clears the flag, so an interrupted reaction is not resumed.
        if (followThroughState == FollowThroughState.Finished)
        {
            shouldReact = false;
        }
    }
}
