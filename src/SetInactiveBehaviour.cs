/*
 * Deactivates the animator's whole GameObject as soon as the state this behaviour is attached to
 * is entered.
 */
using UnityEngine;

public class SetInactiveBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
