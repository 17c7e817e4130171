using UnityEngine;

//When you see an item somewhere it shouldn't be, move it.
public class TidyState : IHumanState {
	public Brain brain;
	public bool isDesired { get; set; }
	
	/// <summary>
	/// This bool is used to check if the AI is performing a tidy, including following through 
	/// with any multiple hold or essential animations. This prevents time based reactions from
	/// activating when the AI is in the middle of tidying.
	/// </summary>
	public bool isInFollowthrough {
		get {
			// Counts as a followthrough only while a tidy target is still held over from an
			// earlier frame; a finished or not-started job never blocks time based reactions.
			return followThroughState == FollowThroughState.InProgress && lastOutOfPlace != null;
		}
	}
	KnowsProp lastOutOfPlace = null;

	FollowThroughState followThroughState;
	
	//CONSTRUCTOR
	public TidyState(Brain useThisBrain) {
		brain = useThisBrain;
	}

	public void Enter() {
		brain.does.SetUrgent(false);
		followThroughState = FollowThroughState.NotStarted;
	   
	}

	public void Exit() {
	}
	
	public bool CheckIfDesired () {
		return brain.knows.closestKnowsItemThatNeedsTidying != null;
	}

	public bool IsStillDesired() {
		if (lastOutOfPlace != null && followThroughState == FollowThroughState.InProgress) {
			return true;
		} else if (brain.knows.closestKnowsItemThatNeedsTidying != null) {
			return true;
		} else {
			return false;
		}
	}

	public void Update() {
		// A job already in progress is finished first, even if a closer misplaced item has
		// appeared since, so the character never abandons an item halfway.
		if ((lastOutOfPlace != null && followThroughState == FollowThroughState.InProgress)) {
			//finish the interrupted job
			brain.does.PutAway(lastOutOfPlace, out followThroughState, true);
		} else {
			lastOutOfPlace = brain.knows.closestKnowsItemThatNeedsTidying;

			if (brain.knows.closestKnowsItemThatNeedsTidying == null) {
				Debug.LogWarning("i shouldn't be tidying because it's neither followthrough nor an item out of place.");
			}

			// Anything else in hand is dropped before starting; if nothing needs tidying,
			// lastOutOfPlace is null here and this line throws once something is held.
			if (brain.holder.holding && brain.holder.holding != lastOutOfPlace.prop) {
				brain.holder.Drop();
			}

			brain.does.PutAway(brain.knows.closestKnowsItemThatNeedsTidying, out followThroughState, false);
		}

		if (followThroughState == FollowThroughState.Finished) {
			if (brain.logVerbose) {
				Debug.Log(brain.folk +" finished a tidy "+ brain.knows.totalNumberTidies + " were left including this" , brain);
			}

			// The dust-off reaction only fires when this was the last tidy, or none were counted
			// this frame.
			if (brain.knows.totalNumberTidies < 2) {
				brain.brainStates.reactionDustOff.isDesired = true;
			}

			// Cleared after notifying so the next Update picks a fresh target instead of resuming
			// this one.
			lastOutOfPlace.OnFinishTidy();
			lastOutOfPlace = null;
		}
	}
}
