/*
 * Keeps a goose out of a person's personal space by shooing it. The state is entered when the
 * goose is sensed within range and may be shooed, and it stays while the goose remains within
 * range. Seated people hand off to the sitting-defend reaction and shoo only at close range.
 * Standing people walk at the goose, shoo at most once per half second, and back off between shoos
 * if the goose sits still right beside them.
 */
using UnityEngine;
using TMPro;

public class DefendState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }
  private float timeOfLastShoo;
  private float personalSpaceDistance = 0.8f;

  public DefendState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  public void Enter() {
    brain.does.SetUrgent(true);
  }

  public void Exit() {}

  /// <summary>
  /// Returns false outright when the goose may not be shooed, is remembered in a pose, or the job
  /// has blocked defending.
  /// </summary>
  private bool IsInPersonalSpace() {
    if (!brain.knows.closestKnowsGoose.goose.safeToShoo
      || brain.knows.closestKnowsGoose.rememberedInThisPose
      || brain.body.jobDoer.defendingIsBlocked
    ) {
      return false;
    }

    // When seated, distance is measured from the look target and from a point 0.3 units ahead of
    // it, each with a 0.8 radius, so a goose in front is caught a little further out.
    if (brain.body.sitter.isCompletelySeated) {
      Vector3 upperOffset = brain.transform.forward * 0;
      Vector3 upperPoint = brain.lookTarget.transform.position + upperOffset;
      float upperTriggerDistance = 0.8f;

      Vector3 offset = brain.transform.forward * 0.3f;
      Vector3 trackPoint = brain.lookTarget.transform.position + offset;
      float triggerDistance = 0.8f;
      
      if (GooseIsNear(upperPoint, upperTriggerDistance)) {
        return true;
      }

      if (GooseIsNear(trackPoint, triggerDistance)) {
        return true;
      }

      return false;
    } else {
      return brain.knows.closestKnowsGoose.assumedDistance < personalSpaceDistance;
    }
  }

  public bool GooseIsNear(Vector3 measureFrom, float minDistance) {
    return (brain.knows.closestKnowsGoose.assumedPosition - measureFrom).sqrMagnitude < minDistance * minDistance;
  }

  public bool CheckIfDesired() {
    return IsInPersonalSpace() && brain.knows.closestKnowsGoose.isSensed;
  }

  public bool IsStillDesired() {
    return IsInPersonalSpace();
  }

  public void Update() {
    
    // A seated person does not walk; beyond the reaction, they only shoo when the true distance is
    // under 1 unit.
    if (brain.body.sitter.isCompletelySeated) {
      // THIS IS THE GAPLESS QUEUE FIX.
      brain.brainStates.reactionSittingDefend.isDesired = true;

      if (brain.knows.closestKnowsGoose.trueDistanceToGoose < 1f) {
        brain.knows.closestKnowsGoose.goose.Shoo(brain.lookTarget);
      }

      return;
    }
    brain.body.looker.focusOnPosition.request(brain.knows.closestKnowsGoose.assumedPosition);

    // Shoos are spaced at least 0.5 seconds apart; between them the person keeps the goose as the
    // walk target.
    if (timeOfLastShoo < Time.time - 0.5f) {
      brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition);


      if (brain.senses.CanShoo(brain.knows.closestKnowsGoose.goose.transform.position)) { 
        ShooGoose();
        timeOfLastShoo = Time.time;
      }
    } else {
      // During the cooldown, a goose moving under 0.5 units per second laterally (squared 0.25)
      // and within 0.5 units makes the person step one unit straight away from it.
      Vector3 velocLateral = Lateral.LateralVector(brain.knows.closestKnowsGoose.goose.rb.velocity);
      if (velocLateral.sqrMagnitude < 0.25f && brain.knows.closestKnowsGoose.assumedDistance < 0.5f) {
        Vector3 gooseDirection = brain.knows.closestKnowsGoose.goose.transform.position - brain.transform.position;
        brain.SetTarget(brain.transform.position - gooseDirection.normalized);
      }
    }
  }

  private void ShooGoose() {
    Goose goose = brain.knows.closestKnowsGoose.goose;
    goose.Shoo(brain.gameObject);

    // Shooing also puts down any prop needing tidying that is pinned to this goose.
    foreach (KnowsProp knowsProp in brain.knows.knowsItems) {
      if (knowsProp.needsTidying && knowsProp.prop.isPinnedTo && knowsProp.prop.isPinnedTo.parentGoose == goose) {
        knowsProp.prop.PutDown();
      }
    }
  }
}
