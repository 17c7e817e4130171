/*
 * Each frame drives an animator bool from whether the ready condition holds and the launch zone
 * has non-kinematic props queued, and re-enables launching whenever a switch sets a state.
 */
using UnityEngine;

public class PropLaunchZoneController : MonoBehaviour, ISwitchEffect
{
    public PropLaunchZone propLaunchZone;
    public Animator doorAnimator;
    public string shouldThrowParameter;
    public SwitchConditionOtherSwitch readyForThrowCondition;
    public bool logVerbose;

    /// <summary>
    /// The state and user are ignored; any call re-arms a zone that disallowWhenEmpty had turned
    /// off.
    /// </summary>
    public void SetState(int state, SwitchUser switchUser) {
        propLaunchZone.allowedToLaunch = true;
    }

    public void Update() {
        bool shouldThrow = readyForThrowCondition.IsConditionMet(null) && propLaunchZone.hasProps;
        if (logVerbose) {
            Debug.Log(this + "should throw?" + shouldThrow.ToString());
        }
        doorAnimator.SetBool(shouldThrowParameter, shouldThrow);
    }
}
