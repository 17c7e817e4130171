/*
 * Enables or disables one component according to a flag array that is indexed by switch state.
 */
using UnityEngine;

public class ComponentToggleSwitchEffect : MonoBehaviour, ISwitchEffect , ISwitchInitialEffect{
	public MonoBehaviour component;
	public bool[] settings;

	public void SetState(int stateNumber, SwitchUser switchUser){
		if (settings.Length - 1 < stateNumber){
			Debug.LogWarning(this + " hasn't got enough settings to go to state: "+ stateNumber, this);
			return;
		}
		var desiredState = settings[stateNumber];
		component.enabled = desiredState;
	}

	public void SetInitialState(int stateNumber, SwitchUser user) {
		// With one setting or none, the initial state leaves the component as it is.
		if (settings.Length <= 1) {return;}
		SetState(stateNumber, user);
	}
}
