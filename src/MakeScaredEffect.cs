/*
 * On any switch state, marks the parent person's scared state and just-got-scared reaction as
 * desired.
 */
using UnityEngine;

public class MakeScaredEffect : MonoBehaviour, ISwitchEffect {
	private Brain person;

	private void Start(){
		person = GetComponentInParent<Brain>();
	}

	public void SetState(int stateNumber, SwitchUser switchUser){
		person.brainStates.scaredState.isDesired = true;
		person.brainStates.reactionJustGotScared.isDesired = true;
	}

}
