/*
 * Marker whose type PairedTriggerSwitchTrigger compares on trigger entry.
 */
using UnityEngine;

public class PairedTriggerPair : MonoBehaviour
{
    public PairedTriggerType type;
}
