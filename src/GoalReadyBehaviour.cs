using UnityEngine;

/// <summary>
/// Caches the GoalPopUp on the animator's object and holds isReady true only while this animator
/// state is active.
/// </summary>
public class GoalReadyBehaviour : StateMachineBehaviour {

	private GoalPopUp popUpManager;
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(popUpManager == null) {
			popUpManager = animator.GetComponent<GoalPopUp>();
		}
		// The lookup happens once, on first entry, since the component is cached.
		popUpManager.isReady = true;
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		popUpManager.isReady = false;
	}
}
