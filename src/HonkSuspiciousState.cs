/*
 * Investigates a honk heard while the goose is unseen. LookForSuspiciousThing picks the prop to
 * blame: the prop the goose is disguised as, or the nearest visible honk-suspicious prop within
 * 1.5 units of the honk. The state stays desired while a prop is set. Update walks to the prop
 * and, within a unit, hands it to the suspicious-listen reaction; seeing the goose instead raises
 * the found-you reaction.
 */
using UnityEngine;

public class HonkSuspiciousState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }
  public KnowsProp suspiciousProp;

  public HonkSuspiciousState(Brain brain) {
    this.brain = brain;
  }

  /// <summary>
  /// Entering cancels any search and drops held items.
  /// </summary>
  public void Enter() {
    brain.brainStates.searchState.isDesired = false;

    if (brain.holder.holding) {
      brain.holder.Drop();
    }

    brain.does.SetUrgent(false);
  }

  public bool ThingIsInSuspiciousArea(Vector3 thingPosition, Vector3 honkPosition, out float sqrDistanceToHonk) {
    float maxDistance = 1.5f;
    // The distance is returned squared, so the 1.5 radius is compared as 2.25.
    sqrDistanceToHonk = (thingPosition - honkPosition).sqrMagnitude;

    return sqrDistanceToHonk < maxDistance * maxDistance;
  }

  public void LookForSuspiciousThing(Vector3 honkPosition) {
    KnowsGoose knowsGooseDisguise = brain.knows.closestKnowsGoose;

    // A goose seen in a disguise blames the prop the disguise looks like, through that prop's
    // home.
    if (knowsGooseDisguise.isSeenAsDisguise && knowsGooseDisguise.goose.goosePoser.currentPose.disguiseLooksLikeThis.propHome && knowsGooseDisguise.goose.goosePoser.currentPose.disguiseLooksLikeThis.propHome.propReference.prop) {
      Prop property = knowsGooseDisguise.goose.goosePoser.currentPose.disguiseLooksLikeThis.propHome.propReference.prop;

      bool needsInitialization;
      KnowsProp knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(property, out needsInitialization);
      if (needsInitialization) {
        knowsProp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
      }
      suspiciousProp = knowsProp;
    } else {
      foreach (Prop prop in GameCollections.Instance.allProps) {
        float distanceToHonk = Mathf.Infinity;
        if (prop.isHonkSuspicious) {
          // The prop already under suspicion is skipped. A candidate replaces it only if it is
          // closer to the honk; e.g. a current prop at squared distance 1.0 keeps its place
          // against one at 1.44.
          if (suspiciousProp == null || suspiciousProp.prop != prop) {
            if (ThingIsInSuspiciousArea(prop.transform.position, honkPosition, out distanceToHonk) && brain.senses.CanSeeWithCast(prop)) {
              if (suspiciousProp != null && distanceToHonk >= (suspiciousProp.assumedPosition - honkPosition).sqrMagnitude) {
                continue;
              }
              bool needsInitialization;
              // A prop not yet known is adopted and marked dontTidy.
              KnowsProp knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(prop, out needsInitialization);
              if (needsInitialization) {
                knowsProp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
              }
              suspiciousProp = knowsProp;
            }
          }
        }
      }
    }
  }

  public void Exit() {}

  public bool CheckIfDesired() {
    return suspiciousProp != null;
  }

  public bool IsStillDesired() {
    return CheckIfDesired();
  }

  public void Update() {
    if (brain.knows.closestKnowsGoose.isSeen) {
      isDesired = false;
      suspiciousProp = null;
      brain.brainStates.reactionFoundYou.isDesired = true;
      return;
    }

    brain.imagines.SetIdeal(suspiciousProp.ideal);
    brain.body.looker.focusOnPosition.request(suspiciousProp.assumedPosition);
    brain.SetTarget(suspiciousProp.assumedPosition);

    // Within 1 unit the listen reaction takes over, and clearing suspiciousProp makes the state
    // undesired on the next check.
    if (suspiciousProp.AssumedDistanceSqr() < 1f) {
      brain.brainStates.reactionSuspiciousListen.isDesired = true;
      if (suspiciousProp.isCurrentlyAMirage) {
        // For a mirage prop, the listener stares at the goose's head instead of the prop.
        brain.brainStates.reactionSuspiciousListen.shouldStareAtThis = brain.knows.closestKnowsGoose.goose.head;
      } else {
        brain.brainStates.reactionSuspiciousListen.shouldStareAtThis = suspiciousProp.prop.transform;
      }
      brain.brainStates.reactionSuspiciousListen.imagineThis = suspiciousProp.ideal;
      suspiciousProp = null;
    }

    // If the person is stuck, the suspicion is dropped.
    if (brain.body.grease.stuck) {
      suspiciousProp = null;
    }

  }
}
