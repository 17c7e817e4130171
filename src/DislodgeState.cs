/*
 * Gets a goose out of a pose when this person is listed among the pose's dislodgers. Enter resets
 * the job progress, drops held items and shows a grumpy punctuation, which Exit clears. Update
 * keeps running a dislodge job once it is in progress; otherwise it starts the pose's job, or,
 * when there is no job, walks to the goose and shoos it along the pose's shoo aim.
 */
using UnityEngine;

public class DislodgeState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }

  FollowThroughState followThroughState;
  Job inProgressDislodgeJob;


  public DislodgeState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  public void Enter() {
    followThroughState = FollowThroughState.NotStarted;
    if (brain.holder.holding) {
      brain.holder.Drop();
    }
    brain.does.SetUrgent(false);
    brain.punctuates.SetPunctuation(PunctuationMap.grumpy, false);
  }

  public void Exit() {
    brain.punctuates.ClearPunctuation();
  }

  public bool CheckIfDesired() {
    return brain.knows.closestKnowsGoose.rememberedInThisPose
      && brain.knows.closestKnowsGoose.rememberedInThisPose.dislodgers.Contains(brain.specificPerson.who);
  }

  public bool IsStillDesired() {
    // An in-progress job keeps the state even after the goose leaves the pose, so the job can
    // follow through.
    if (followThroughState == FollowThroughState.InProgress) {
      return true;
    }
    
    return CheckIfDesired();
  }

  public void Update() {
    // Resuming skips the pose lookup below, which would hit the null-pose warning once the goose
    // is no longer in the pose.
    if (followThroughState == FollowThroughState.InProgress && inProgressDislodgeJob != null) {
      brain.does.DoPropJob(inProgressDislodgeJob, out followThroughState);
      return;
    }


    if (brain.logVerbose) {
      Debug.Log(brain.folk + " i want to dislodge the goose from the " + brain.knows.closestKnowsGoose.rememberedInThisPose);
    }
    if (brain.knows.closestKnowsGoose.rememberedInThisPose == null) {
      Debug.LogWarning(brain.folk + " goose isn't in pose, why am i here??? ft state?" + followThroughState);
      return;
    }

    Job dislodgeJob = brain.knows.closestKnowsGoose.rememberedInThisPose.dislodgeJob.job;

    if (dislodgeJob) {

      if (dislodgeJob.propReference.prop) {
        bool needsInitialization;
        // A job prop this person did not know yet is adopted and marked dontTidy.
        KnowsProp knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(dislodgeJob.propReference.prop, out needsInitialization);
        if (needsInitialization) {
          knowsProp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
        }
      }

      // two cases here, could be easy dusting task without prop N.B. PROP HIDING BEHIND GOOSE PROBLEM!
      brain.does.DoPropJob(dislodgeJob, out followThroughState);
      inProgressDislodgeJob = dislodgeJob;
      
    } else {

      brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition); //just go next to goose, try to shoo maybe?
      if (brain.senses.CanShoo(brain.knows.closestKnowsGoose.assumedPosition)) {
        Debug.Log("this is the special shoo:");
        // The shoo direction is the vector from the pose's transform to its shoo aim point.
        brain.knows.closestKnowsGoose.goose.Shoo(brain.knows.closestKnowsGoose.rememberedInThisPose.shooAim.position - brain.knows.closestKnowsGoose.rememberedInThisPose.transform.position);
      }
    }
  }
}
