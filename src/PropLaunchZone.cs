/*
 * Launches props sitting in this trigger: each non-kinematic prop is fired once with propLauncher
 * and, if it is still inside and non-kinematic howLongBeforeFallBack seconds later, fired again
 * with fallBackPropLauncher. A TriggerTracker calls OnAdd and OnRemove, which maintain two queues:
 * thrownZeroTimes for props not yet launched and thrownOnce for launched props paired with their
 * launch time. Update drains both while allowedToLaunch is set and, with disallowWhenEmpty, turns
 * launching off once no non-kinematic prop is queued; PropLaunchZoneController turns it back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropLaunchZone : MonoBehaviour
{

    public TriggerTracker<Prop> triggerTracker;

    public List<KeyValuePair<Prop, float>> thrownOnce;

    [Header("Conditions")]
    public bool allowedToLaunch = true;
    [Header("Launcers")]
    public PropLaunchEffect propLauncher;
    public PropLaunchEffect fallBackPropLauncher;
    public float howLongBeforeFallBack;
    public bool disallowWhenEmpty;

    [Header("Read Only")]
    public List<Prop> thrownZeroTimes;
    public List<Prop> triggerTrackerComponents;

    [Header("debug")]
    public bool logVerbose;

    /// <summary>
    /// Only props still in a queue count, so props already fired by the fallback launcher no longer
    /// make this true.
    /// </summary>
    public bool hasProps { get {
        foreach (Prop p in thrownZeroTimes) {
            if (!p.rb.isKinematic) {
                return true;
            }
        }
        foreach (KeyValuePair<Prop, float> k in thrownOnce) {
            if (!k.Key.rb.isKinematic) {
                return true;
            }
        }
        return false;
    } }

    /// <summary>
    /// Creates the tracker only if none exists yet, matching the checks in the trigger callbacks.
    /// </summary>
    void Awake() {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Prop>();
        }
        triggerTracker.onAdd += OnAdd;
        triggerTracker.onRemove += OnRemove;
        thrownZeroTimes = new List<Prop>();
        thrownOnce = new List<KeyValuePair<Prop, float>>();
        // Same list reference as the tracker's, exposed for inspector viewing.
        triggerTrackerComponents = triggerTracker.components;
    }

    void Update() {
        if (logVerbose) {
            Debug.Log($"{this} props to throw first time: {thrownZeroTimes.Count} props to throw second time: {thrownOnce.Count}");
        }
        if (!allowedToLaunch) {
            return;
        }
        // Walking backwards keeps RemoveAt(i) from shifting entries not yet visited; kinematic
        // props stay queued until they become non-kinematic.
        for (int i = thrownZeroTimes.Count - 1; i >= 0; i--) {
            Prop prop = thrownZeroTimes[i];
            if (!prop.rb.isKinematic) {
                Launch(prop, propLauncher);
                thrownOnce.Add(new KeyValuePair<Prop, float>(prop, Time.time));
                // removed instead of cleared at the end to avoid picky OnRemove calls
                thrownZeroTimes.RemoveAt(i);
            }
        }
        for (int i = thrownOnce.Count - 1; i >= 0; i--) {
            if (!thrownOnce[i].Key.rb.isKinematic) {
                // Example: a prop launched at time 10 with howLongBeforeFallBack 2 gets the
                // fallback on the first frame where Time.time exceeds 12.
                if (thrownOnce[i].Value < Time.time - howLongBeforeFallBack) {
                    Launch(thrownOnce[i].Key, fallBackPropLauncher);
                    thrownOnce.RemoveAt(i);
                }
            }
        }
        if (disallowWhenEmpty && !hasProps) {
            allowedToLaunch = false;
        }
    }

    void Launch(Prop prop, PropLaunchEffect launcher) {
        if (logVerbose) {
            Debug.Log($"{this} launching: {prop} with: {launcher}");
        }
        // The launcher is retargeted to this prop before firing, so one launcher serves each prop
        // in turn.
        launcher.specificProp.prop = prop;
        launcher.Fire();
    }

    void OnTriggerEnter(Collider col) {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Prop>();
        }
        triggerTracker.OnTriggerEnter(col);
    }

    void OnTriggerExit(Collider col) {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Prop>();
        }

        triggerTracker.OnTriggerExit(col);
    }

    void RemoveIfInThrownOnce(Prop prop) {
        for (int i = thrownOnce.Count - 1; i >= 0; i--) {
            if (thrownOnce[i].Key == prop) {
                thrownOnce.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A prop that re-enters starts over as never launched, dropping any pending fallback.
    /// </summary>
    void OnAdd(Prop prop) {
        thrownZeroTimes.Add(prop);
        RemoveIfInThrownOnce(prop);
    }

    /// <summary>
    /// Leaving the zone cancels both a pending first launch and a pending fallback.
    /// </summary>
    void OnRemove(Prop prop) {
        if (thrownZeroTimes.Contains(prop)) {
            thrownZeroTimes.Remove(prop);
        }
        RemoveIfInThrownOnce(prop);
    }
}
