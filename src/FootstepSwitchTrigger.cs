/*
 * Pecks the referenced switch with no user on every step of the first GooseFoot found under this
 * object. If the switch cannot be resolved, the step event is not hooked.
 */
using UnityEngine;

public class FootstepSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;

    private void Start() 
    {
        GooseFoot gooseFoot = GetComponentInChildren<GooseFoot>();

        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(this + " has no switch");
            return;
        }

        gooseFoot.onStep += HitSwitch;
    }

    private void HitSwitch() 
    {
        switchReference.peckSwitch.Peck(null);
    }
}
