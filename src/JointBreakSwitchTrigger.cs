/*
 * Pecks a switch when Unity reports that a joint on this GameObject has broken.
 */
using UnityEngine;

public class JointBreakSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();
    }

    void OnJointBreak(float breakForce)
    {
        switchReference.peckSwitch.Peck();
    }
}
