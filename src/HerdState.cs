/*
 * Herds a goose out of a shoo zone this person owns, toward the nearest of the zone's shooTowards
 * points. The desirability checks put the closest goose needing herding into currentHerdGoose,
 * which Enter and Update then use. Update may first fume or fetch the zone's brandish prop. It
 * then plots a navmesh path from the goose to the target, stands behind the goose and shoos it
 * along the path, or just follows the goose when no path exists.
 */
using UnityEngine;
using UnityEngine.AI;
using Rewired;
using TMPro;

public class HerdState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }
  private float minTimeBeforeNewFume = 7f;

  private Transform[] shooTowards;

  /// <summary>
  /// path and pathCorners are reused across frames; Enter sizes the corner array at 20 for
  /// GetCornersNonAlloc.
  /// </summary>
  NavMeshPath path = new NavMeshPath();
  public const string paramHerdStrafing = "HerdStrafing";

  private bool justDidAFrameOfHerding;

  Vector3[] pathCorners;
  public ShooZone mostRecentShooZone;


  bool mustFumeFirst;
  float timeAtLastExit;
  KnowsGoose currentHerdGoose;

  public HerdState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  /// <summary>
  /// Returns the goose needing herding with the smallest assumed distance, or null if none needs
  /// it.
  /// </summary>
  public KnowsGoose GetClosestKnowsGooseThatNeedsHerding() {
    float closestDistance = Mathf.Infinity;
    KnowsGoose closestNeedyKnowsGoose = null;
    foreach (KnowsGoose knowsGoose in brain.knows.knowsGooses) {
      if (INeedToShoo(knowsGoose) && knowsGoose.assumedDistance < closestDistance) {
        closestDistance = knowsGoose.assumedDistance;
        closestNeedyKnowsGoose = knowsGoose;
      }
    }
    return closestNeedyKnowsGoose;
  }

  public void Enter() {
    if (pathCorners == null) {
      pathCorners = new Vector3[20];
    }
    KnowsGoose knowsGoose = currentHerdGoose;


    brain.does.SetUrgent(true);

    if (knowsGoose.shooZone == null) {
      Debug.LogWarning(brain.folk + "knows goose has no shoozone");
      return;
    }

    mostRecentShooZone = knowsGoose.shooZone;
    shooTowards = mostRecentShooZone.shooTowards;

    if (brain.holder.holding && brain.holder.holding != mostRecentShooZone.brandishProp.prop) {
      brain.holder.Drop();
    }

    // Fuming is needed only when more than 7 seconds have passed since the last Exit and the
    // brandish prop is unavailable.
    if (Time.time - timeAtLastExit > minTimeBeforeNewFume) { // if you left earlier, maybe just go straight back to herding without more fuming.
      if (knowsGoose.shooZone.brandishProp.prop) {
        KnowsProp knowsBrandish = brain.knows.GetKnowsProp(knowsGoose.shooZone.brandishProp.prop);
        if (knowsBrandish.unavailable) {
          mustFumeFirst = true;
        }
      }
    }
  }

  public void Exit() {
    brain.myAnimator.SetBool(paramHerdStrafing, false);
    timeAtLastExit = Time.time;
  }

  /// <summary>
  /// A goose needs shooing when it is in a shoo zone this person owns, is not in that zone's hiding
  /// place, and the zone has at least one shooTowards point.
  /// </summary>
  public bool INeedToShoo(KnowsGoose knowsGoose) {
    if (knowsGoose.isInShooZone 
      && knowsGoose.shooZone.IsOwner(brain.specificPerson.who)
      && !knowsGoose.isInShooZoneHidingPlace
      && knowsGoose.shooZone.shooTowards != null
      && knowsGoose.shooZone.shooTowards.Length > 0
    ) {
      return true;
    } else {
      return false;
    }
  }

  public bool CheckIfDesired() {
    KnowsGoose knowsGoose = GetClosestKnowsGooseThatNeedsHerding();

    if (knowsGoose != null) {
      // The I-need-to-herd reaction is raised only for a first sighting while the state is not
      // already desired.
      if (knowsGoose.isFirstSeen && !isDesired) {
        brain.brainStates.reactionINeedToHerd.isDesired = true;
        brain.brainStates.reactionINeedToHerd.specificKnowsGoose = knowsGoose;
      }
      currentHerdGoose = knowsGoose;
      return true;
    } else {
      return false;
    }
  }

  public bool IsStillDesired() {
    KnowsGoose knowsGoose = GetClosestKnowsGooseThatNeedsHerding();
    if (knowsGoose != null) {
      currentHerdGoose = knowsGoose;
    }
    // justDidAFrameOfHerding keeps the state for one extra frame after the last needy goose is
    // gone, so Update can notice and choose a reaction.
    return knowsGoose != null || justDidAFrameOfHerding;
  }

  public void DoHerd(KnowsGoose knowsGoose) {
    NavMeshHit navMeshHit;
    // The goose's position is snapped to the navmesh within 1 unit; if it is off the mesh, the
    // person just follows the goose.
    if (!NavMesh.SamplePosition(knowsGoose.assumedPosition, out navMeshHit, 1f, brain.agent.areaMask)) {
      HerdHasNoPath(knowsGoose);
      return;
    }

    NavMeshQueryFilter filter = new NavMeshQueryFilter() {
      agentTypeID = brain.agent.agentTypeID,
      areaMask = brain.agent.areaMask
    };

    Transform shooTowards = Closest.GetClosest(this.shooTowards, knowsGoose.assumedPosition, true).transform;
    NavMesh.CalculatePath(navMeshHit.position, shooTowards.position, filter, path);

    if (path.GetCornersNonAlloc(pathCorners) > 0) {
      HerdHasPath(knowsGoose);
      return;
    }

    // boop - if the goose doesn't have a place to go, we just follow them around!
    HerdHasNoPath(knowsGoose);
    
  }

  private void UpdateStrafeParam(KnowsGoose knowsGoose) {
    if ((brain.transform.position - knowsGoose.assumedPosition).sqrMagnitude < 4f) {
      brain.does.RotateTowards(knowsGoose.assumedPosition);
      brain.myAnimator.SetBool(paramHerdStrafing, true);
    } else {
      brain.myAnimator.SetBool(paramHerdStrafing, false);
    }
  }

  private void HerdHasNoPath(KnowsGoose knowsGoose) {
    brain.SetTarget(knowsGoose.assumedPosition);

    UpdateStrafeParam(knowsGoose);
  }

  private void HerdHasPath(KnowsGoose knowsGoose) {
    // pathCorners[0] is the path start at the goose, so corner 1 gives the direction of travel.
    // E.g. with the goose at the origin and the next corner at (0,0,4), the direction is (0,0,1)
    // and the target is 0.5 units behind the goose, at (0,0,-0.5).
    Vector3 targetPointDir = (pathCorners[1] - knowsGoose.assumedPosition).normalized;
    brain.SetTarget(knowsGoose.assumedPosition - (targetPointDir * 0.5f));

    UpdateStrafeParam(knowsGoose);

    if (brain.senses.CanShoo(knowsGoose.goose.transform.position)) {
      Vector3 fromGoose = (brain.transform.position - knowsGoose.assumedPosition); // this is the idea for the arc
      float maxAngle = 30f;
      float angleTurningOn = 90f;
      float angleBetween = Vector3.Angle(fromGoose, targetPointDir);
      // lerpValue is 0 when the person is 90 degrees or more off the path direction (e.g. behind
      // the goose), 1 at 30 degrees or less, and 0.5 at 60 degrees.
      float lerpValue = Mathf.InverseLerp(angleTurningOn, maxAngle, angleBetween);

      float turningSign = 1f;
      if (Vector3.SignedAngle(fromGoose, targetPointDir, Vector3.up) < 0f) {
        turningSign = -1f; // right turn
      }

      float overallTurn = 90f;
      Vector3 quatVector = Quaternion.Euler(0, overallTurn * turningSign, 0) * targetPointDir;
      // The shoo vector runs from the path direction toward that direction turned 90 degrees to
      // the person's side; at 0.5 it lies midway and is not normalized.
      Vector3 lerpedVector = Vector3.Lerp(targetPointDir, quatVector, lerpValue);

      knowsGoose.goose.Shoo(lerpedVector);
    }
  }

  public void Update() {
    KnowsGoose knowsGoose = currentHerdGoose;
    // knowsGoose was captured before this recheck, so the reaction refers to the goose that was
    // being herded until now.
    if (!CheckIfDesired()) {
      justDidAFrameOfHerding = false;

      if (knowsGoose.isSeen && !knowsGoose.isInShooZoneHidingPlace) {
        brain.brainStates.reactionThreaten.isDesired = true;
        brain.brainStates.reactionThreaten.specificKnowsGoose = knowsGoose;
        return;
      } else {
        brain.brainStates.reactionLostWhileHerding.isDesired = true;
        brain.brainStates.reactionLostWhileHerding.specificKnowsGoose = knowsGoose;
        return;
      }
    }

    mostRecentShooZone = knowsGoose.shooZone;
    shooTowards = mostRecentShooZone.shooTowards;

    Prop brandishProp = knowsGoose.shooZone.brandishProp.prop;

    // going for brandish prop
    if (brandishProp != null) {
      // When not holding the brandish prop, the person fumes first if needed, otherwise fetches
      // the prop when it is available; an unavailable prop lets herding go on empty-handed.
      if (brain.holder.holding != brandishProp) {

        KnowsProp knowsBrandish = brain.knows.GetKnowsProp(brandishProp);
        if (mustFumeFirst) {
          if (!knowsBrandish.unavailable) {
            mustFumeFirst = false;
          }

          FollowThroughState ftState;
          brain.does.DoPropJob(mostRecentShooZone.brandishFume.job, out ftState);
          if (ftState == FollowThroughState.Finished) {
            mustFumeFirst = false;
          }
          return;
        }

        if (knowsBrandish == null) {
          Debug.LogError("Brandish Item does not exist or does not belong to me");
          return;
        }

        if (!knowsBrandish.unavailable) {
          brain.does.GoAndGet(knowsBrandish, true);
          return;
        }
      }
    }

    if (knowsGoose.isSeen) {
      brain.body.looker.focusOnPosition.request(knowsGoose.goose.lookTarget.transform.position);
    } else {
      brain.body.looker.focusOnPosition.request(knowsGoose.AssumedPositionAtHeadHeight());
    }
    
    DoHerd(knowsGoose);

    // If the person is stuck, the goose's assumed position is dropped as unknown.
    if (brain.body.grease.stuck) {
      knowsGoose.BecomeLocationUnknown();
    }

    justDidAFrameOfHerding = true;
  }
}
