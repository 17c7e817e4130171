/*
 * Adds or removes one navmesh area in the agent area mask of the people chosen by userType:
 * everyone, a configured folk, or the switch user, optionally only when that user matches the
 * folk.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

public class NavMeshLayerSwitchEffect : MonoBehaviour, ISwitchEffect {
	[Header("layer")]
	public int navArea;
	public bool allowed;

	[Header("Who?")]
	public UserType userType;
	public enum UserType{AnySwitchUser, MatchingSwitchUser, FindFolk, Everyone}
	public Folk folk;
	[HideInInspector]public Brain folkBrain; 
	
	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	void SetAllow(Brain brain, bool allowed){
		if (allowed) {
			// OR sets bit navArea, so navArea 3 adds 8 to the mask; the else branch clears the
			// same bit with AND NOT.
			brain.agent.areaMask = brain.agent.areaMask | 1 << navArea;
		} else {
			brain.agent.areaMask = brain.agent.areaMask & ~(1 << navArea);
		}
	}
	public void SetState(int state, SwitchUser switchUser) {
		if (!PeckSwitch.DoesSpecificStateMatch(specificState, state)) {return;}
		
		if (userType == UserType.Everyone) {
			
			foreach (var brain in GameCollections.Instance.allBrains) {
				SetAllow(brain, allowed);
			}
			return;
		}
		
		Brain targetBrain;

		if (userType == UserType.FindFolk) {
			targetBrain = GameCollections.GetFolk(folk);
		} else {
			// A null user, or a user with no brain, cannot be targeted, so only a warning is
			// logged.
			if (switchUser == null || switchUser.brain == null) {
				Debug.LogWarning(this +" needs to use brain of switch user, but user is not human");
				return;
			}
			targetBrain = switchUser.brain;
			if(userType == UserType.MatchingSwitchUser && targetBrain.specificPerson.who != folk) {return;}
		}
		
		SetAllow(targetBrain, allowed);
	}
}
