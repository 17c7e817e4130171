/*
 * Tracks which geese are inside this trigger through a TriggerTracker and turns occupancy changes
 * into callbacks and switch pecks. Other components subscribe with the Add*Listener methods, which
 * create the tracker on first use, so they work whether they are called before or after Start.
 * Start initializes the five switch references and adds SwitchTriggerOnEnter and
 * SwitchTriggerOnExit as listeners; these peck per-goose enter and exit switches, first-goose and
 * last-goose delegates and switches, and an all-geese-in switch.
 */
using System.Collections.Generic;
using UnityEngine;

// zone that reports entering/exiting it's collider to an actor
public class GooseZone : MonoBehaviour {

    TriggerTracker<Goose> triggerTracker;
    [Header("Switch Triggers")]
    public SwitchReference onEnterSwitch;
    public SwitchReference onExitSwitch;

    public SwitchReference onFirstGooseEnterSwitch;
    public SwitchReference onLastGooseExitSwitch;
    public SwitchReference onLastGooseEnterSwitch;

    public TriggerTracker<Goose>.TriggerChange onFirstGooseEnter;
    public TriggerTracker<Goose>.TriggerChange onLastGooseExit;

    bool initialized = false;
    /// <summary>
    /// Lazy creation guarded by initialized, so whichever of Start or a listener registration runs
    /// first builds the tracker exactly once.
    /// </summary>
    void Initialize() {
        triggerTracker = new TriggerTracker<Goose>();
        initialized = true;
    }
    void Start() {
        if (!initialized) { Initialize(); }
        onEnterSwitch.Initialize();
        onExitSwitch.Initialize();
        onFirstGooseEnterSwitch.Initialize();
        onLastGooseExitSwitch.Initialize();
        onLastGooseEnterSwitch.Initialize();
        // Multicast delegates run in subscription order, so listeners added from other components'
        // Awake run before these switch handlers.
        AddEnterListener(SwitchTriggerOnEnter);
        AddExitListener(SwitchTriggerOnExit);
        // Reset here; after that it mirrors the tracker's list count after each trigger call.
        gooseColliderCount = 0;
    }


    [Header("debug")]
    public bool logVerbose;
    [Header("Read Only")]
    public int gooseColliderCount;
    /// <summary>
    /// No null check: the tracker must already exist from Start or a listener registration.
    /// </summary>
    void OnTriggerEnter(Collider col) {
        triggerTracker.OnTriggerEnter(col);
        gooseColliderCount = triggerTracker.components.Count;
    }
    void OnTriggerExit(Collider col) {
        triggerTracker.OnTriggerExit(col);
        gooseColliderCount = triggerTracker.components.Count;
    }

    /// <summary>
    /// Returns the tracker's list reference itself, so callers see later changes.
    /// </summary>
    public List<Goose> geese { get {
        return triggerTracker.components;
    } }

    public bool hasGoose { get {
        return geese.Count > 0;
    } }

    // allow external code to subscribe to add/remove events
    public void AddEnterListener(TriggerTracker<Goose>.TriggerChange listener) {
        if (!initialized) { Initialize(); }
        triggerTracker.onAdd += listener;
    }
    public void AddExitListener(TriggerTracker<Goose>.TriggerChange listener) {
        if (!initialized) { Initialize(); }
        triggerTracker.onRemove += listener;
    }
    public void AddFirstEnterListener(TriggerTracker<Goose>.TriggerChange listener) {
        if (!initialized) { Initialize(); }
        onFirstGooseEnter += listener;
    }
    public void AddLastExitListener(TriggerTracker<Goose>.TriggerChange listener) {
        if (!initialized) { Initialize(); }
        onLastGooseExit += listener;
    }

    void SwitchTriggerOnEnter(Goose goose) {
        if (logVerbose) {
            Debug.Log($"{this} on enter. goose count:" + geese.Count);
        }
        if (onEnterSwitch.peckSwitch != null) {
            onEnterSwitch.peckSwitch.Peck(goose.switchUser);
        }
        // A count of exactly 1 at this point marks the first goose in; the delegate fires before
        // the switch.
        if (geese.Count == 1) {
            if (onFirstGooseEnter != null) {
                onFirstGooseEnter(goose);
            }
            if (onFirstGooseEnterSwitch.peckSwitch != null) {
                onFirstGooseEnterSwitch.peckSwitch.Peck(goose.switchUser);
            }
        }
        // Only active and enabled geese in GameManager.instance.allGeese are checked; with two
        // active geese, this pecks whenever one enters while the other is already inside.
        if (onLastGooseEnterSwitch.peckSwitch != null) {
            bool allIn = true;
            foreach (var g in GameManager.instance.allGeese) {
                if (g.isActiveAndEnabled && !geese.Contains(g)) {
                    allIn = false;
                }
            }
            if (allIn) {
                onLastGooseEnterSwitch.peckSwitch.Peck(goose.switchUser);
            }
        }
    }

    void SwitchTriggerOnExit(Goose goose) {
        if (logVerbose) {
            Debug.Log($"{this} on exit. goose count:" + geese.Count);
        }
        if (onExitSwitch.peckSwitch != null) {
            onExitSwitch.peckSwitch.Peck(goose.switchUser);
        }
        // A count of 0 here marks the last goose leaving.
        if (geese.Count == 0) {
            if (onLastGooseExit != null) {
                onLastGooseExit(goose);
            }
            if (onLastGooseExitSwitch.peckSwitch != null) {
                onLastGooseExitSwitch.peckSwitch.Peck(goose.switchUser);
            }
        }
    }
}
