/*
 * Plays a one-shot sound once an animator layer is ready after a matching switch state.
 */
using UnityEngine;
using FMODUnity;

public class PlaySoundAfterAnimationSwitchEffect : MonoBehaviour, ISwitchEffect {
	[EventRef]public string eventName;
	[Header("  -1 means play every state")]
	public int startState = -1; 
	private bool triggerNextFrame;
	private bool waitingToFire;
	
	public Animator animator;
	public int layer;
	public bool afterTransition;
	
	[Header("Debug")]
	public bool logVerbose;
	
	private void Start(){

	}

	private bool AnimationReady() {
		// Ready means out of transition, or else a normalized time past 1, meaning the current
		// state has played through once.
		if (afterTransition) {return !animator.IsInTransition(layer);}
		else {return animator.GetCurrentAnimatorStateInfo(layer).normalizedTime > 1;}
	}

	void Update() {
		// A request only arms waitingToFire here, so readiness is first checked on the frame
		// after.
		if (triggerNextFrame) {
			waitingToFire = true;
			triggerNextFrame = false;
			return;
		}
		if (waitingToFire && AnimationReady()) {
			if(logVerbose) {Debug.Log(this + "ready to fire sound" + eventName);}
			PlaySound();
			waitingToFire = false;
		}
	}
	public void SetState(int i, SwitchUser user) {
		if(!PeckSwitch.DoesSpecificStateMatch(startState, i)) {return;}
		if(logVerbose) {Debug.Log(this + "requesting sound" + eventName);}
		// Repeated requests made before firing still give one sound.
		triggerNextFrame = true;
	}

	private void PlaySound() {
		AudioManager.TriggerOneShotEvent(eventName, transform.position);
	}
}
