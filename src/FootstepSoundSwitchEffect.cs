/*
 * Swaps the footstep sound events used by one person's left, right or both footsteppers when the
 * switch reaches the chosen state.
 */
using UnityEngine;

public class FootstepSoundSwitchEffect : MonoBehaviour, ISwitchEffect {
	public FootstepSoundEvents footstepSoundEvents;
	public FolkReference who;
	public WhichFoot whichFoot;
	public enum WhichFoot{Both, Left, Right}
	
	public void Start(){
		who.Initialize();
	}

	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int state, SwitchUser user){
		if(!PeckSwitch.DoesSpecificStateMatch(specificState, state)){return;}
		// Both passes the check here and on the next line, so it sets the left and then the right
		// footstepper.
		if (whichFoot == WhichFoot.Both || whichFoot == WhichFoot.Left){who.brain.footstepperL.footstepSoundEvents = footstepSoundEvents;}
		if (whichFoot == WhichFoot.Both || whichFoot == WhichFoot.Right){who.brain.footstepperR.footstepSoundEvents = footstepSoundEvents;}
	}
}
