/*
 * Sends a person after the nearest goose that has one of their items. On entry they drop whatever
 * they hold and hurry, and the state stays wanted while such a goose is known. Each update either
 * reclaims the item once the goose or the item is seen, or walks toward and looks at where the
 * goose is assumed to be.
 */
using UnityEngine;
using TMPro;

public class ChaseState : IHumanState {

  public Brain brain;

  public bool isDesired { get; set; }

  public ChaseState(Brain useThisBrain) {
    brain = useThisBrain;
  }

  public void Enter() {
    if (brain.holder.holding) {
      brain.holder.Drop();
    }
    brain.does.SetUrgent(true);
  }

  public void Exit() {}

  public bool CheckIfDesired() {
    return brain.knows.closestKnowsGooseWithMyItem != null;
  }

  public bool IsStillDesired() {
    if (brain.knows.closestKnowsGooseWithMyItem == null) {
      return false;
    }
    return true;
  }

  public void Update() {
    KnowsProp thisItemOfMine = brain.knows.closestKnowsGooseWithMyItem.hasThisItemOfMine;
    if (thisItemOfMine.prop.ideal) {
      brain.imagines.SetIdeal(thisItemOfMine.prop.ideal);
    }
    if (brain.knows.closestKnowsGooseWithMyItem.isSeen || thisItemOfMine.isSeen) {
      brain.does.PutAway(thisItemOfMine);
      // PutAway may leave the item in the person's hand; in that case the snatch reaction is asked
      // for.
      if (brain.holder.holding == thisItemOfMine.prop) {
        brain.brainStates.reactionSnatchFromGoose.isDesired = true;
      }
    } else {
      brain.SetTarget(brain.knows.closestKnowsGooseWithMyItem.assumedPosition);
      brain.body.looker.focusOnPosition.request(brain.knows.closestKnowsGooseWithMyItem.assumedPosition);
    }

    // If the person is stuck while the goose is out of sight, the chase stops relying on the
    // assumed position and marks it unknown.
    if (brain.body.grease.stuck && !brain.knows.closestKnowsGooseWithMyItem.isSeen) {
      brain.knows.closestKnowsGooseWithMyItem.BecomeLocationUnknown();
    }
  }
}
