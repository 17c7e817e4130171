/*
 * Lets an animation event peck one of the listed switches by its array index; an index outside the
 * array throws.
 */
using UnityEngine;

public class SwitchAnimationEventCatcher : MonoBehaviour
{

    public SwitchReference[] switches;
    public bool logVerbose;

    public void Start()
    {
        foreach(SwitchReference _switch in switches)
        {
            _switch.Initialize();
        }
    }

    public void UseSwitch(int i)
    {
        if(logVerbose)
            Debug.Log(this + "using switch: " + switches[i].peckSwitch);
        switches[i].peckSwitch.Peck();
    }
}
