/*
 * Starts an event at the start state and ends it at the stop state or, if chosen, at any other
 * state. The event plays from playFromHere when that is set, else from this transform.
 */
using FMODUnity;
using UnityEngine;

public class PlaySoundSwitchEffect : MonoBehaviour, ISwitchEffect , ISwitchInitialEffect{
	[Header("Sound")]
	[EventRef] public string eventName;
	[Header("  -1 means play every state")]
	public int startState = -1; 
	[Header("  -1 means never stop")]
	public int stopState = -1;
	
	[Header("Parameter")]
	public bool hasParameter;
	public string parameterName;
	public float parameterValue;
	[HideInInspector]public FMOD.Studio.EventInstance eventInstance;
	public bool stopInAnyOtherState;
	
	bool hasEventName;
	public Transform playFromHere;
	public Transform correctTransform {
		get {
			if (playFromHere) {
				return playFromHere;

			}
			else{ return this.transform;}
		}
	}
	
	private void Start(){
		if (!string.IsNullOrEmpty(eventName)) {
			hasEventName = true;
		}
	}
	public void SetState(int i, SwitchUser user) {
		// Starting returns early, so a state that matches both startState and stopState starts the
		// event and never stops it.
		if (hasEventName && PeckSwitch.DoesSpecificStateMatch(startState, i)) {
			
			eventInstance = AudioManager.BeginEvent(eventName, correctTransform, true);
			return;
		}
		
		if (hasEventName &&( (stopState == i) || (stopInAnyOtherState && i != startState) )) {
		AudioManager.EndEvent(eventInstance);
		}
	}
	
	public void SetInitialState(int i, SwitchUser user){
		// Without a stop state the initial state does nothing, so the sound does not start then.
		if (stopState < 0) {return;}
		SetState(i, user);
	}
	
	private void OnDisable()
	{
		AudioManager.EndEvent(eventInstance);
	}
}
