using UnityEngine;

public class HaltTeachingSwitchEffect : MonoBehaviour, ISwitchEffect {

	public float seconds;
	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int stateNumber, SwitchUser switchUser){
		if(PeckSwitch.DoesSpecificStateMatch(specificState, stateNumber)) {
			// Pauses the owl's teaching for the given number of seconds.
			Owl.HaltForTime(seconds);
		};
	}
}
