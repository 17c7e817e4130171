using UnityEngine;

/// <summary>
/// Starts and stops the finale music from two configurable states.
/// </summary>
public class FinaleMusicSwitchEffect : MonoBehaviour, ISwitchEffect {
	public int startFinaleMusicState = -1;//THIS STATE TRIGGERS THE FINALE MUSIC
	public int endFinaleMusicState = -1;//THIS STATE REVERTS THE FINALE MUSIC

	public void SetState(int stateNumber, SwitchUser switchUser){
		if(PeckSwitch.DoesSpecificStateMatch(startFinaleMusicState, stateNumber)){MusicMachine.instance.musicDecider.OnActivateFinale();}
		// Both checks run, so if the two states are equal the finale is activated and then
		// deactivated in the same call.
		if(PeckSwitch.DoesSpecificStateMatch(endFinaleMusicState, stateNumber)){MusicMachine.instance.musicDecider.OnDeactivateFinale();}
	}

	/// <summary>
	/// Disabling the component always reverts the finale music.
	/// </summary>
	private void OnDisable(){MusicMachine.instance.musicDecider.OnDeactivateFinale();}
}
