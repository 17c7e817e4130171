/*
 * Picks a peck switch for a given person, falling back to a default, and reports whether a linked
 * condition cancels it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorPointer : MonoBehaviour {
    public PeckSwitch doorSwitch;

    public List<SpecialSwitch> specialSwitches;

    [System.Serializable]
    public struct SpecialSwitch {
        public PeckSwitch doorSwitch;
        public Folk who;
    }

    public SwitchConditionOtherSwitch cancelCondition;

    public PeckSwitch GetPeckSwitch(Folk forWho) {
        // The first entry whose person matches wins; later duplicates are ignored.
        foreach (SpecialSwitch specialSwitch in specialSwitches) {
            if (specialSwitch.who == forWho) {
                return specialSwitch.doorSwitch;
            }
        }
        return doorSwitch;
    }

    public bool shouldCancel {
        get {
            // Without a cancel condition it never cancels; the condition is checked with a null
            // argument.
            return cancelCondition != null && cancelCondition.IsConditionMet(null);
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.2f);
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }
}
