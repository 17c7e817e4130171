/*
 * Runs a tug of war while the brain holds a prop that a goose is dragging by one of its beak
 * handles. Enter stops the brain in place and stores the flat direction toward the first dragging
 * goose. Update turns the body against drift from that stored direction and runs the tug job of
 * the focused goose's connected handle. When the job finishes it makes every dragging goose drop.
 * The state is wanted only while FindBestGoose finds a dragging goose.
 */
using UnityEngine;

public class TugOfWarState : IHumanState {
	public Brain brain;
	public bool isDesired { get; set; }
	Vector3 direction;
	Goose gooseToFocusOn;

	//CONSTRUCTOR
	public TugOfWarState(Brain useThisBrain) {
		brain = useThisBrain;
	}

	public void Enter() {
		brain.SetTarget(brain.transform.position);
		brain.does.SetUrgent(false);
		gooseToFocusOn = FindBestGoose();
		direction = Lateral.LateralVector(gooseToFocusOn.transform.position - brain.transform.position);
	}

	public void Exit() {
	}
	
	public bool CheckIfDesired () {
		return FindBestGoose() != null;
	}

	/// <summary>
	/// Returns the first goose found dragging a handle of the held prop, in beakHandles order.
	/// Returns null when nothing is held or no handle is being dragged.
	/// </summary>
	public Goose FindBestGoose() {
		Prop propBeingDragged = brain.holder.holding;
		if (propBeingDragged == null) {
			return null;
		}

		foreach (BeakHandle handle in propBeingDragged.beakHandles) {
            Goose goose = handle.isBeingDraggedBy;
			if (goose) {
				return goose;
			}			
		}
		return null;
	}

	public bool IsStillDesired() {
		return CheckIfDesired();
	}
	
	public void Update() {
		//Handle it when the item is dropped
		if (brain.holder.holding == null){
			isDesired = false;
			return;
		} 

		Goose bestGoose = FindBestGoose();
		
		//update goose to focus on if it's dropped or has stolen our item
		if (!gooseToFocusOn.GooseHasItem(brain.holder.holding) && bestGoose != null) {
			gooseToFocusOn = bestGoose;
		}

		//Rotate toward our direction
		Vector3 visualTowardsDirection = Lateral.LateralVector(gooseToFocusOn.ConnectedHandle().transform.position - brain.transform.position);
		// diff turns the handle's current flat direction onto the stored one. Applied to forward,
		// it turns the body by the opposite of the goose's drift. Past 90 the body snaps with
		// LookAt instead of turning gradually.
		Quaternion diff = Quaternion.FromToRotation(visualTowardsDirection, direction); //from to
		var newForward = diff * brain.transform.forward;
		
		if (Vector3.Angle(visualTowardsDirection, direction) > 90) {
			brain.transform.LookAt(brain.transform.position + newForward, Vector3.up);
		} else {
			brain.does.RotateTowardsDirection(newForward);
		}

		FollowThroughState currentState;
		brain.does.DoPropJob(gooseToFocusOn.ConnectedHandle().implicitTugOfWarJob, out currentState);

		if (gooseToFocusOn.GooseHasItem(brain.holder.holding) && currentState == FollowThroughState.Finished) {
			foreach (BeakHandle handle in brain.holder.holding.beakHandles) {
				Goose goose = handle.isBeingDraggedBy;
				if (goose) {
					goose.Drop();
				}			
			}
		}

		// Once no goose drags the prop, the reaction is requested unless the prop is flagged
		// dontReactToTugOfWar.
		if (FindBestGoose() == null && !brain.holder.holding.dontReactToTugOfWar) {
			brain.brainStates.reactionTugOfWarOver.isDesired = true;
		}
 	}
	
}
