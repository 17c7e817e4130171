/*
 * Mirrors a FloatieZone's goose occupancy onto each goose: a trigger tracker fed by the owner's
 * trigger callbacks calls OnAdd and OnRemove, which add or remove the zone in that goose's
 * gooseSwimmer.floatieZones list.
 */
using System.Collections.Generic;
using UnityEngine;

// simple struct for contributing a FloatieZone to a Goose's list
public struct FloatieZoneGooseTracker {

    TriggerTracker<Goose> gooseTriggerTracker;
    FloatieZone floatieZone;

    /// <summary>
    /// Call this before any OnTriggerEnter or OnTriggerExit is forwarded, because until then the
    /// tracker field holds null.
    /// </summary>
    public void Intialize(FloatieZone floatieZone) {
        this.floatieZone = floatieZone;
        gooseTriggerTracker = new TriggerTracker<Goose>();
        gooseTriggerTracker.onAdd += OnAdd;
        gooseTriggerTracker.onRemove += OnRemove;
    }
    public void OnTriggerEnter(Collider col) {
        gooseTriggerTracker.OnTriggerEnter(col);
    }
    public void OnTriggerExit(Collider col) {
        gooseTriggerTracker.OnTriggerExit(col);
    }

    void OnAdd(Goose goose) {
        goose.gooseSwimmer.floatieZones.Add(floatieZone);
    }
    void OnRemove(Goose goose) {
        goose.gooseSwimmer.floatieZones.Remove(floatieZone);
    }
}
