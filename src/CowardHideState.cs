/*
 * Makes a cowardly person hide or flee after a goose honks close by. CheckIfDesired stamps the
 * scare time and, on the first trigger, asks for the just-got-scared reaction. IsStillDesired
 * keeps the state while the person is hiding, or until the goose is far away, its position is
 * stale or the scare is old; leaving from this state queues the post-scared reaction. Update heads
 * for a nearby hiding place this person owns and runs its job, or, with none in reach, runs to a
 * point away from the goose.
 */
using UnityEngine;

public class CowardHideState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }
  public Vector3 ScaredTarget;
  /// <summary>
  /// safeDistance is both the flee distance and, less half a unit, the distance at which the goose
  /// counts as far (3.5).
  /// </summary>
  private const float safeDistance = 4f;
  private const float scaryDistance = 2f;
  private const float safeAfterTime = 3f;
  public float timeLastMadeScared;
  public bool isInHidingPlace;

  public CowardHideState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  public void Enter() {
    brain.does.SetUrgent(true);
    brain.myAnimator.SetBool("Scared", true);
  }

  public void Exit() {
    brain.myAnimator.SetBool("Scared", false);
    isInHidingPlace = false;
  }

  public bool CheckIfDesired() {
    KnowsGoose goose = brain.knows.closestKnowsGoose;
    bool shouldHide = brain.specificPerson.personalityDifferences.isCoward
      && goose.assumedDistance < scaryDistance
      && goose.justHonked
      ;

    if (shouldHide) {
      timeLastMadeScared = Time.time;
    }

    // Raised only when the state is not already desired, so a repeat honk during the state does
    // not replay the scare reaction.
    if (!isDesired && shouldHide) {
      brain.brainStates.reactionJustGotScared.isDesired = true;
    }

    return shouldHide;
  }

  public bool IsStillDesired() {
    // Once the person is in a hiding place, the distance and time checks below are skipped; Exit
    // resets isInHidingPlace.
    if (isInHidingPlace) {
      return true;
    }
    bool gooseIsFar = brain.knows.closestKnowsGoose.assumedDistance > safeDistance - 0.5f;
    bool itIsPastSafeTime = brain.knows.closestKnowsGoose.lastTimeIKnewGoosePosition + safeAfterTime < Time.time;

    float hideSafelyDuration = scaryDistance;
    // True when another state has taken over and the last scare is more than 2 seconds old; e.g.
    // scared at t=10, this holds from t=12.
    bool iveHidNotJustGotScared = brain.currentState != this
      && brain.currentState != brain.brainStates.reactionJustGotScared
      && timeLastMadeScared + hideSafelyDuration < Time.time;

    if (gooseIsFar || itIsPastSafeTime || iveHidNotJustGotScared) {

      // The post-scared reaction is queued only when the state is being left from itself.
      if (brain.currentState == this) {
        brain.brainStates.reactionPostScared.isDesired = true;
      }
      return false;
    } 

    return true;
  }

  private bool IsHidingPlaceInFrontOfMe(HidingPlace hidingPlace) {
    bool thisIsMyHidingPlace = false;

    float rememberDistance = 2f;
    bool isClose = Lateral.LateralVector(brain.transform.position - hidingPlace.transform.position).sqrMagnitude < rememberDistance * rememberDistance;
    bool isFacing = brain.senses.AmIFacing(hidingPlace.transform.position, 90f);

    if (isClose && isFacing) {
      thisIsMyHidingPlace = true;
    }

    return thisIsMyHidingPlace;
  }

  private HidingPlace GetHidingPlaceInFrontOfMe() {

    // Returns the first active hiding place owned by this person within 2 units laterally (squared
    // 4). The second test accepts such a place whether or not the person is facing it.
    foreach (HidingPlace hidingPlace in GameCollections.Instance.allHidingPlaces) {
      if (hidingPlace.isActiveAndEnabled && hidingPlace.owner == brain.specificPerson.who) {
        if (IsHidingPlaceInFrontOfMe(hidingPlace)) {
          return hidingPlace;
        } else if (Lateral.LateralVector(hidingPlace.transform.position - brain.transform.position).sqrMagnitude < 4f) {
          return hidingPlace;
        }
      }
    }
    return null;
  }

  public void Update() {
    HidingPlace hidingPlaceInFrontOfMe = GetHidingPlaceInFrontOfMe();
    if (hidingPlaceInFrontOfMe != null) {
      if (brain.logVerbose) {
        Debug.Log(brain.folk + " going for hiding place", brain);
      }

      // should sit here
      if (hidingPlaceInFrontOfMe.jobReference.job != null) {
        FollowThroughState ftState;
        brain.does.DoPropJob(hidingPlaceInFrontOfMe.jobReference.job, out ftState);

        // While the hiding job runs, the person counts as hidden and drops any held item other
        // than the job's own prop.
        if (ftState == FollowThroughState.InProgress) {
          isInHidingPlace = true;
          if (brain.holder.holding && brain.holder.holding != hidingPlaceInFrontOfMe.jobReference.job.propReference.prop) {

            if (brain.logVerbose) {
              Debug.Log(brain.folk + " I ought to drop this: " + brain.holder.holding + " so I can hide", brain);
            }

            brain.holder.Drop();
          }
        }
        if (ftState == FollowThroughState.Finished) {
          isDesired = false;
          return;
        }

      } else {
        brain.SetTarget(hidingPlaceInFrontOfMe.transform.position);
      }


    } else {
      // if there's nothing to hide in, we want to get away!
      if (brain.knows.closestKnowsGoose.assumedDistance < safeDistance) {
        // Example: person at the origin, goose at (1,0,0). The flee vector becomes (-4,0,0), so
        // the target is (-3,0,0), 4 units from the goose on the person's side.
        Vector3 fleeVector = brain.transform.position - brain.knows.closestKnowsGoose.assumedPosition;
        fleeVector.Normalize();
        fleeVector *= safeDistance;
        brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition + fleeVector);
      }
    }

  }
}
