using UnityEngine;

/// <summary>
/// Moves a goose that is dragging one beak handle onto another handle.
/// </summary>
public class HandleJumpSwitchEffect : MonoBehaviour, ISwitchEffect {
    [Header("beakHandles")]
	public BeakHandle from;
	public BeakHandle to;
	
	[Header("debug")]
	public bool logVerbose;
	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int stateNumber, SwitchUser switchUser) {
		// Does nothing unless some goose is currently dragging the source handle.
		if (PeckSwitch.DoesSpecificStateMatch(specificState, stateNumber) && from.isBeingDraggedBy) {
			var goose = from.isBeingDraggedBy;
			// The drop must come before picking up the target handle so the dragger holds only one
			// handle.
			goose.dragger.Drop();
			goose.dragger.PickUp(to);
		}
	}
	

}
