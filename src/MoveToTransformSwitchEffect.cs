using UnityEngine;

/// <summary>
/// Teleports a transform to a destination's position, leaving its rotation as is.
/// </summary>
public class MoveToTransformSwitchEffect : MonoBehaviour, ISwitchEffect {

	public Transform transformToMove;
	public Transform destination;
	
	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE

	public void SetState(int state, SwitchUser switchUser){
		if (PeckSwitch.DoesSpecificStateMatch(specificState, state)) {transformToMove.position = destination.position;
		}
	}

}
