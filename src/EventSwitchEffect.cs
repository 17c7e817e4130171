/*
 * Fires the named switch event through the event manager, optionally only for one state.
 */
using UnityEngine;

public class EventSwitchEffect : MonoBehaviour, ISwitchEffect {
	public string eventId;
	
	public int specificState = -1;
	public void SetState(int state, SwitchUser user){
		if(specificState >= 0 && specificState != state){return;}
		
		SwitchEventManager.TriggerEvent(eventId);
	}
}
