/*
 * On the chosen state, which is state 0 by default, sets the job a prop home uses to put props
 * away.
 */
using UnityEngine;

public class PutAwayJobSwitchEffect : MonoBehaviour, ISwitchEffect {
	
	public int specificState = 0; 
	public PropHomeReference homeReference;
	public JobReference jobReference;

	public void Start(){
		homeReference.Initialize();
		jobReference.Initialize();

	}
	public void SetState(int state, SwitchUser switchUser){
		if (PeckSwitch.DoesSpecificStateMatch(specificState, state)) {
			homeReference.propHome.putAwayWithJob.job = jobReference.job;
		}
	}
}
