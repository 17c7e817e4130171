/*
 * Walks a person through doors met on navmesh off-mesh links and handles doors whose key is
 * missing. Enter reads the link's door and nav area and reserves the key. Update uses the door
 * switch until it finishes, then Clear releases the door and the key. When the key is unavailable,
 * the link's nav area is removed from the agent's mask and the lockout is recorded. AlwaysUpdate,
 * run on each CheckIfDesired, restores the areas whose keys come back and fires onLockoutOver.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class DoorState : IHumanState {

  public Brain brain;
  public bool isDesired { get; set; }

  PeckSwitch activeDoor;
  DoorPointer activeDoorPointer;
  int currentDoorNavArea;

  KnowsProp knowsKey;

  KnowsProp missingKey;
  PeckSwitch missingKeyDoor;
  int missingKeyNavArea;

  /// <summary>
  /// An earlier lockout still waiting for its key when another door locked the agent out.
  /// </summary>
  struct PendingLockout {
    public KnowsProp key;
    public PeckSwitch door;
    public int navArea;
  }

  /// <summary>
  /// Earlier lockouts wait here, so each locked door's area is restored when its own key becomes
  /// available again.
  /// </summary>
  readonly List<PendingLockout> pendingLockouts = new List<PendingLockout>();

  /// <summary>
  /// Set when a lockout ends. The next keyless door that finishes opening resets every known item's
  /// unreachable flag.
  /// </summary>
  bool clearUnreachablesOnNextOpen;

  FollowThroughState followThroughState;
  
  /// <summary>
  /// Toggles one bit of the agent's area mask; e.g. navArea 3 adds or removes the bit with value 8,
  /// letting paths cross that door's links or not.
  /// </summary>
  private void SetUseLinks(bool useThem, int navArea) {
    if (useThem) {
      brain.agent.areaMask |= (1 << navArea);
    } else {
      brain.agent.areaMask &= ~(1 << navArea);
    }
    
  }

  public DoorState(Brain useThisBrain) {
    brain = useThisBrain;
    isDesired = false;
  }

  public void Enter() {
    followThroughState = FollowThroughState.NotStarted;

    if (brain.logVerbose) {
      Debug.Log(brain + " wants to use a door");
    }

    if (brain.agent.isOnOffMeshLink) {
      OffMeshLink link = brain.agent.currentOffMeshLinkData.offMeshLink;

      activeDoorPointer = link.GetComponent<DoorPointer>();
      activeDoor = activeDoorPointer.GetPeckSwitch(brain.folk);

      currentDoorNavArea = link.area;
    }

    // If the door has a key prop this person does not know of, the door's area is shut off;
    // otherwise the key is marked in use until Clear.
    if (activeDoor.key.prop) {
      knowsKey = brain.knows.GetKnowsProp(activeDoor.key.prop);
      if (knowsKey == null) {
        SetUseLinks(false, currentDoorNavArea);
        Debug.LogWarning(brain + " I'm trying to use a key I don't own: " + activeDoor.key.prop, activeDoor.key.prop);
      } else {
        knowsKey.isInUse = true;
      }
    }
  }

  public void Exit() {
    followThroughState = FollowThroughState.NotStarted;
  }

  private void Clear() {
    activeDoor = null;
    activeDoorPointer = null;

    if (knowsKey != null) {
      knowsKey.isInUse = false;
      knowsKey = null;
    }
  }

  public bool CheckIfDesired() {
    AlwaysUpdate();
    return brain.agent.isOnOffMeshLink;
  }

  public bool IsStillDesired() {
    return brain.agent.isOnOffMeshLink || activeDoor != null;
  }

  private void AlwaysUpdate() {
    
    if (missingKey != null) {
      if (!missingKey.unavailable) {
        SetUseLinks(true, missingKeyNavArea);
        missingKey = null;

        if (brain.onLockoutOver != null) {
            brain.onLockoutOver(missingKeyDoor);
        }

        clearUnreachablesOnNextOpen = true;
      }
    }

    // Walks backwards so that RemoveAt does not shift entries not yet visited.
    for (int i = pendingLockouts.Count - 1; i >= 0; i--) {
      PendingLockout lockout = pendingLockouts[i];
      if (!lockout.key.unavailable) {
        SetUseLinks(true, lockout.navArea);

        if (brain.onLockoutOver != null) {
          brain.onLockoutOver(lockout.door);
        }

        clearUnreachablesOnNextOpen = true;
        pendingLockouts.RemoveAt(i);
      }
    }

  }

  public void Update() {

    if (brain.agent.isOnOffMeshLink) {
      // failsafe for this happening
      brain.agent.Warp(brain.transform.position);
    }


    if (followThroughState != FollowThroughState.InProgress) {
      // A cancel request is honoured only before the switch use is in progress.
      if (activeDoorPointer.shouldCancel) {
        Clear();
        return;
      }
    }

    if (knowsKey != null) {
      if (knowsKey.unavailable) {
        if (brain.logVerbose) {
          Debug.Log(brain.folk + " but the key is missing or unreachable!");
        }
        brain.brainStates.reactionLockedOut.isDesired = true;

        if (brain.onLockout != null) {
          brain.onLockout(activeDoor);
        }

        brain.brainStates.reactionLockedOut.imagineThis = knowsKey.prop.ideal;
        // A previous lockout for a different door moves to the pending list instead of being
        // overwritten; one for the same door is simply replaced.
        if (missingKey != null && missingKeyDoor != activeDoor) {
          pendingLockouts.Add(new PendingLockout { key = missingKey, door = missingKeyDoor, navArea = missingKeyNavArea });
        }
        missingKey = knowsKey;

        missingKeyDoor = activeDoor;
        missingKeyNavArea = currentDoorNavArea;

        SetUseLinks(false, missingKeyNavArea);
        
        Clear();
        return;
      }

      brain.does.UseSwitch(activeDoor, out followThroughState);

      if (followThroughState == FollowThroughState.Finished) {
        Clear();
        return;
      }

    } else {
      brain.does.UseSwitch(activeDoor, out followThroughState);

      if (followThroughState == FollowThroughState.Finished) {

        // Unreachable flags are reset only here, after a keyless door finishes opening.
        if (clearUnreachablesOnNextOpen) {
          foreach (KnowsProp knowsProp in brain.knows.knowsItems) {
            knowsProp.unreachable = false;
          }

          clearUnreachablesOnNextOpen = false;
        }


        Clear();
        return;
      }
    }
  }
}
