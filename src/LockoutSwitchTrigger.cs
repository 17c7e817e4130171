/*
 * Subscribes to a folk brain's lockout start and end events and, when the reported door switch is
 * the configured door, pecks one switch on lockout and another when it ends, both on the folk's
 * behalf.
 */
using UnityEngine;

public class LockoutSwitchTrigger : MonoBehaviour
{
    public FolkReference who;
    public SwitchReference switchReference;
    public SwitchReference unlockOverSwitchReference;
    public SwitchReference door;

    public bool logVerbose;

	void Start ()
    {
        who.Initialize();
        switchReference.Initialize();
        unlockOverSwitchReference.Initialize();
        door.Initialize();
        who.brain.onLockout += OnLockout;
        who.brain.onLockoutOver += OnLockoutEnd;
    }

    private void OnLockout(PeckSwitch doorSwitch)
    {
        if (logVerbose)
            Debug.Log("lockout from: " + doorSwitch);

        // Lockouts from other doors are only logged.
        if (doorSwitch == door.peckSwitch)
        {
            switchReference.peckSwitch.Peck(who.brain.body.switchUser);
        }
    }

    void OnLockoutEnd(PeckSwitch doorSwitch)
    {
        if (logVerbose)
            Debug.Log("lockout end from: " + doorSwitch);

        if (doorSwitch == door.peckSwitch)
        {
            unlockOverSwitchReference.peckSwitch.Peck(who.brain.body.switchUser);
        }
    }
}
