/*
 * Holds a guard position while the seen goose is inside one of this person's guard zones whose job
 * is active. Update runs the zone's job and, while the job is in progress, faces the goose,
 * strafes and blocks automatic rotation; Exit undoes both.
 */
using UnityEngine;

public class GuardState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }

  public GuardState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  public void Enter() {
    brain.does.SetUrgent(true);

    if (brain.holder.holding) {
      brain.holder.Drop();
    }
  }

  public GuardZone FirstRequiredGuardZone() {
    if (brain.knows.closestKnowsGoose.isSeen) {
      foreach (GuardZone guardZone in brain.myGuardZones) {
        // Returns the first matching zone in myGuardZones order, or null when the goose is unseen
        // or no zone matches.
        if (guardZone.gooseZone.geese.Contains(brain.knows.closestKnowsGoose.goose) && guardZone.jobReference.job.isActiveAndEnabled) {
          return guardZone;
        }
      }
    }

    return null;
  }

  public void Exit() {
    brain.myAnimator.SetBool("HerdStrafing", false);
    brain.body.pony.blockAutoRotationFromState = false;
  }

  public bool CheckIfDesired() {
    return FirstRequiredGuardZone() != null;
  }

  public bool IsStillDesired() {
    return CheckIfDesired();
  }

  public void Update() {
    // Cleared every frame so that the block holds only while the job is in progress.
    brain.body.pony.blockAutoRotationFromState = false;


    GuardZone currentGuardZone = FirstRequiredGuardZone();

    FollowThroughState ftState = FollowThroughState.NotStarted;
    brain.does.DoPropJob(currentGuardZone.jobReference.job, out ftState);

    if (ftState == FollowThroughState.InProgress) {
      brain.does.RotateTowards(brain.knows.closestKnowsGoose.assumedPosition);
      brain.myAnimator.SetBool("HerdStrafing", true);
      brain.body.pony.blockAutoRotationFromState = true;
    }

  }
}
