/*
 * Calls the cheat rapture routine on every state, ignoring the state and the user.
 */
using UnityEngine;

public class DebugRaptureSwitchEffect : MonoBehaviour, ISwitchEffect {

	public void SetState(int state, SwitchUser user){
		CheatManager.Rapture();
	}
	
}
