/*
 * Runs a brain's current job frame by frame, and a caller must call Request before each Update.
 * Update consumes the request, starts timing on the first frame, marks the job finished 0.2 s
 * before a non-looping clip ends, pushes the clip to the performer group and makes the pony
 * stationary. The first Update without a request clears the job, pecking its leave switches and
 * undoing stationary, event and footstep overrides. The remaining public methods are
 * animation-event handlers and queries that act on whichever job is current.
 */
using UnityEngine;

public class JobDoer {

    private Brain brain;
    /// <summary>
    /// Set by Request and cleared by Update, so a job stays alive only while Request is called
    /// before each Update.
    /// </summary>
    private bool requested = false;
    private Job job = null;
    private bool isDoingJob = false;
    private float timeStarted;
    private bool finished = false;
    private bool lookIKOverrideValue;
    private bool lookIKOverrideActive = false;
    private AnimationPerformerGroup performerGroup;

    //general use only
    public SingleFrameValue<bool> walkingToPropJob;

    public Job GetCurrentJob() {
        return job;
    }

    public bool defendingIsBlocked {
        get {
            if (isDoingJob) {
                return job.blocksDefending;
            }
            return false;
        }
    }

    /// <summary>
    /// An override from SetLookIKOverride takes precedence over the job's own setting until
    /// ClearCurrentJob resets it.
    /// </summary>
    public bool dontIKRightNow {
        get {
            if (isDoingJob) {
                if (lookIKOverrideActive) {
                    return lookIKOverrideValue;
                } else {
                    return job.dontIKDuringClip;
                }
            }
            return false;
        }
    }

    public JobDoer (Brain useThisBrain, Jukebox jukebox) {
        brain = useThisBrain; 
        performerGroup = brain.jobPerformerGroup; 
        performerGroup.Initialize(jukebox);
    }

    /// <summary>
    /// Does nothing without a job; otherwise it resets every per-job flag and undoes the
    /// stationary, animation event and footstep overrides applied during the job.
    /// </summary>
    public void ClearCurrentJob() {
        if (job != null) {
            // Leave switches are skipped only when the job reached its finish point and the job
            // asks to ignore them on finish; any earlier exit pecks them.
            if (finished == false || !job.ignoreLeaveSwitchesOnFinished) {
                foreach (SwitchReference s in job.leaveJobSwitches) {
                    s.peckSwitch.Peck(brain.body.switchUser);
                }
            }
            job = null;
            finished = false;
            isDoingJob = false;
            lookIKOverrideActive = false;
            requested = false;
            brain.body.pony.SetStationary(false);
            brain.punctuates.ClearAnimationEventOveriddes();
            brain.body.footstepper.ClearOverride();
        }
    }

    /// <summary>
    /// Requesting the job already held keeps its start time; a different job clears the old one
    /// first, so the next Update restarts timing.
    /// </summary>
    public void Request(Job job) {
        if (this.job != job) {
            ClearCurrentJob();
            this.job = job;
        }
        requested = true;
    }

    public void Update() {
        walkingToPropJob.Update();
        if (requested) {
            if (isDoingJob == false) {
                isDoingJob = true;
                timeStarted = Time.time;
            }
            float timePassed = Time.time - timeStarted;
            // Finished is raised 0.2 s early: a non-looping 2 s clip counts as finished after 1.8
            // s, and stays finished until the job is cleared.
            if (job.clip.isLooping == false && timePassed > job.clip.length - 0.2f) {
                finished = true;
            }
            if (job.ideal.ideal) {
                brain.imagines.SetIdeal(job.ideal.ideal);
            }
            job.lastPerformedBy = brain;
            performerGroup.Request(job.clip);
            brain.body.sitter.SetCurrentJob(job);
            brain.body.pony.SetStationary(true);
            if (job.blocksShoos) {
                brain.body.shooReadiness.BlockForTime(job.blocksShoosCooldownTime);
                
            }
            requested = false;
        } else {
            if (isDoingJob) {
                ClearCurrentJob();
            }
        }
        performerGroup.Update();
    }

    /// <summary>
    /// The event's integer picks an entry of eventSwitches; events with no job or from another clip
    /// are ignored, and a missing or empty slot only logs a warning.
    /// </summary>
    public void UseSwitchOfJob(AnimationEvent animationEvent) {
        int switchtoUseIndex = animationEvent.intParameter;
        if (job == null) {
            if (brain.logVerbose) {
                Debug.LogWarning(brain.specificPerson.gameObject.name+" is trying to use a switch during a job from clip "+animationEvent.animatorClipInfo.clip+" but has no job");
            }
            return;
        }
        if (animationEvent.animatorClipInfo.clip != job.clip) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk+" use switch of job clip doesn't match");
            }
            return;
        }
        if (job.eventSwitches.Length > switchtoUseIndex && job.eventSwitches[switchtoUseIndex].peckSwitch) {
            job.eventSwitches[switchtoUseIndex].peckSwitch.Peck(brain.body.switchUser);
        } else {
            Debug.LogWarning(brain.specificPerson.gameObject.name+" is trying to use a switch during a job, but the job: "+job+" hasn't got a switch in position "+ switchtoUseIndex, job);
        }
    }

    public void SetLookIKOverride(bool value) {
        lookIKOverrideActive = true;
        lookIKOverrideValue = value;
    }

    /// <summary>
    /// The job's prop is picked up by the handle nearest the first grasper when it is pinned to its
    /// known home, when snatching is allowed and someone holds it (who drops it first), or when its
    /// pin's pick-up job is this job. Unlike the other handlers it does not compare the event clip.
    /// </summary>
    public void EventPickUpJobItem(AnimationEvent animationEvent) {
        if (job && job.propReference.prop) {
            Prop pick = job.propReference.prop;
            if (pick.isPinnedTo == brain.knows.GetKnowsProp(pick).currentHome || 
                (job.pickUpIsSnatch && pick.heldBy) || 
                pick.isPinnedTo != null && pick.isPinnedTo.pickUpWithJob.job == job) {
                if (job.pickUpIsSnatch && pick.heldBy) {
                    pick.heldBy.Drop();
                }
                brain.holder.PickUp(pick.GetClosestHandleHuman(brain.holder.graspers[0].transform.position, true));
                return;
            }
        } else {
            if (!job) {
                Debug.LogWarning(brain+" can't animation pick up because they have no job "+animationEvent.animatorClipInfo.clip);
                return;
            }
            if (!job.propReference.prop) {
                Debug.LogWarning(brain+" can't animation pick up because the job: "+job+" has no prop");
            }
        }
    }

    public void SetCustomFootstepType(AnimationEvent animationEvent) {
        if (job == null) {
            Debug.LogWarning(brain.specificPerson.gameObject.name+" can't set foot type because has no job");
            return;
        }
        if (animationEvent.animatorClipInfo.clip != job.clip) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk+" set foot type clip doesn't match");
            }
            return;
        }
        brain.body.footstepper.SetOverride((FootstepType)animationEvent.intParameter);
    }

    public bool HasCustomMusicMood(out MusicMood customMusicMood) {
        customMusicMood = MusicMood.Silence;
        if (isDoingJob) {
            if (job.hasCustomMusicMood) {
                customMusicMood = job.customMusicMood;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only during a job and for its own clip: a held prop that the brain knows is dropped and
    /// snapped home.
    /// </summary>
    public void AnimationPutAway(AnimationEvent animationEvent) {
        if (brain.holder.holding && isDoingJob) {
            if (animationEvent.animatorClipInfo.clip == job.clip) {
                KnowsProp kp = brain.knows.GetKnowsProp(brain.holder.holding);
                if (kp != null) {
                    if (brain.logVerbose) {
                        Debug.Log(brain.folk+" trying to snap this thing home");
                    }
                    brain.holder.Drop();
                    kp.SnapHome();
                }
            }
        }
    }

    /// <summary>
    /// True from the finish point until the job is cleared or replaced.
    /// </summary>
    public bool JobJustFinished(Job job) {
        return this.job == job && finished;
    }
}
