/*
 * Pecks a switch each time a collider carrying a PairedTriggerPair of the same type enters this
 * trigger; all other colliders are ignored.
 */
using UnityEngine;

public class PairedTriggerSwitchTrigger : MonoBehaviour
{
    public PairedTriggerType type;
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();
    }

    void OnTriggerEnter(Collider col)
    {
        PairedTriggerPair correctTriggerPair = col.GetComponent<PairedTriggerPair>();
        if (correctTriggerPair != null && correctTriggerPair.type == type)
        {
            switchReference.peckSwitch.Peck();
        }
    }
}
