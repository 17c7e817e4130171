/*
 * Fires Animator triggers on a prop by name, logging a warning instead when the prop has no
 * Animator.
 */
using UnityEngine;

public class PropAnimations {
    private bool hasAnimator;
    private Animator myAnimator;

    public PropAnimations(Prop prop) {
        myAnimator = prop.GetComponent<Animator>();
        // Checked only once here, so an Animator added later is ignored.
        if (myAnimator != null) {
            hasAnimator = true;
        }
    }

    public void TriggerAnimation(string name) {
        if (hasAnimator) {
            myAnimator.SetTrigger(name);
        } else {
            Debug.LogWarning("can't trigger animation: " + name + " because this prop has no animator");
        }
    }
}
