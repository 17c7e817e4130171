/*
 * Registers this zone with its owner's brain at Start, after initializing the owner reference, and
 * keeps the job reference and GooseZone for others to read.
 */
using UnityEngine;

[RequireComponent(typeof(GooseZone))]
public class GuardZone : MonoBehaviour
{
    public JobReference jobReference;
    public FolkReference owner;
    [HideInInspector]
    public GooseZone gooseZone;

    void Start() {
        gooseZone = GetComponent<GooseZone>();
        owner.Initialize();
        owner.brain.myGuardZones.Add(this);
        jobReference.Initialize();
    }
}
